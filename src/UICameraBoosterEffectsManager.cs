/*
 * Holds one effect object per booster type and switches on the one that matches a booster. All
 * four are switched off again each time this object is enabled.
 */
using UnityEngine;

public class UICameraBoosterEffectsManager : SingletonNotPersistent<UICameraBoosterEffectsManager>
{
    private const float TimeFoFadeOut = 0.3f;
    private const float TimeFoFadeIn = 0.5f;
    [SerializeField]
    private GameObject _magnetGo;
    [SerializeField]
    private GameObject _doubleGo;
    [SerializeField]
    private GameObject _godModeGo;
    [SerializeField]
    private GameObject _lifeGo;

    private void OnEnable()
    {
        _magnetGo.SetActive(false);
        _doubleGo.SetActive(false);
        _godModeGo.SetActive(false);
        _lifeGo.SetActive(false);
    }

    public void Activate(BoosterType boosterType)
    {
        var go = GetGo(boosterType);
        go.SetActive(true);
    }

    /// <summary>
    /// Maps Double, GodMode, Magnet and Life to their objects; any other value returns null, and
    /// Activate then throws when it calls SetActive.
    /// </summary>
    private GameObject GetGo(BoosterType boosterType)
    {
        GameObject go = null;
        switch (boosterType)
        {
            case BoosterType.Double:
                go = _doubleGo;
                break;
            case BoosterType.GodMode:
                go = _godModeGo;
                break;
            case BoosterType.Magnet:
                go = _magnetGo;
                break;
            case BoosterType.Life:
                go = _lifeGo;
                break;
        }

        return go;
    }
}
