using UnityEngine;

/// <summary>
/// Tutorial hints on the Grass map: one hint after the other as the player runs on, until the map is
/// finished or the tutorial is switched off.
/// </summary>
public class UITutorialBehaviour : SingletonNotPersistent<UITutorialBehaviour>
{
    public GameObject[] Hints;

    /// <summary>
    /// Distance the player runs while one hint is shown.
    /// </summary>
    public float HintDistance = 10f;

    public bool IsTutorial { get; private set; }

    private float _startX;

    private void Update()
    {
        if (IsTutorial)
        {
            float x = SingletonNotPersistent<PlayerMovement>.Instance.transform.position.x;
            ShowHint((int)((x - _startX) / HintDistance));
        }
    }

    public void Activate()
    {
        IsTutorial = true;
        _startX = SingletonNotPersistent<PlayerMovement>.Instance.transform.position.x;
        ShowHint(0);
    }

    public void Deactivate()
    {
        IsTutorial = false;
        ShowHint(-1);
    }

    private void ShowHint(int index)
    {
        for (int i = 0; i < Hints.Length; i++)
        {
            Hints[i].SetActive(i == index);
        }
    }
}
