/*
 * Shows the magnet collider object while a Magnet booster is active and hides it when that booster
 * ends. It uses the same pattern of subscribing in OnEnable and unsubscribing in OnDisable, and it
 * ignores other booster types.
 */
using UnityEngine;

public class PlayerMagnetBoosterBehaviour : MonoBehaviour
{
    public GameObject MagnetBoosterCollider;

    private void OnEnable()
    {
        Singleton<BoosterManager>.Instance.OnBoosterActivated += BoosterActivated;
        Singleton<BoosterManager>.Instance.OnBoosterDeactivated += BoosterDeactivated;
    }

    private void OnDisable()
    {
        if (Singleton<BoosterManager>.Instance != null)
        {
            Singleton<BoosterManager>.Instance.OnBoosterActivated -= BoosterActivated;
            Singleton<BoosterManager>.Instance.OnBoosterDeactivated -= BoosterDeactivated;
        }
    }

    private void BoosterActivated(Booster booster)
    {
        if (booster.Type == BoosterType.Magnet)
        {
            // SetActive switches the whole object, so everything on it starts and stops with the
            // booster.
            MagnetBoosterCollider.SetActive(true);
        }
    }

    private void BoosterDeactivated(Booster booster)
    {
        if (booster.Type == BoosterType.Magnet)
        {
            MagnetBoosterCollider.SetActive(false);
        }
    }
}
