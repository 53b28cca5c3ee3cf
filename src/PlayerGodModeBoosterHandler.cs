/*
 * Plays two star particle systems while a GodMode booster is active and stops them when it ends.
 * It subscribes to BoosterManager's activation events in OnEnable and unsubscribes in OnDisable.
 * The null check there covers a manager that has already gone. Boosters of other types are
 * ignored.
 */
using UnityEngine;

public class PlayerGodModeBoosterHandler : MonoBehaviour
{
    public ParticleSystem StarsPs;
    public ParticleSystem Stars1Ps;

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
        if (booster.Type == BoosterType.GodMode)
        {
            ActivateParticleSystems();
        }
    }

    private void BoosterDeactivated(Booster booster)
    {
        if (booster.Type == BoosterType.GodMode)
        {
            DeactivateParticleSystems();
        }
    }

    private void ActivateParticleSystems()
    {
        // Both particle fields must be assigned in the Inspector before a GodMode booster fires.
        StarsPs.Play();
        Stars1Ps.Play();
    }

    private void DeactivateParticleSystems()
    {
        StarsPs.Stop();
        Stars1Ps.Stop();
    }
}
