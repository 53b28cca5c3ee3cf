/*
 * Fades the shield sprite: it is hidden at once on enable, then EnableShield fades it to full
 * opacity over the given time along FadeCurve.
 */
using DG.Tweening;
using UnityEngine;

public class PlayerShieldBehaviour : SingletonNotPersistent<PlayerShieldBehaviour>
{
    public SpriteRenderer ShieldSr;
    public AnimationCurve FadeCurve;

    private void OnEnable()
    {
        ShieldSr.DOFade(0, 0);
    }

    public void EnableShield(float time)
    {
        ShieldSr.DOFade(1, time).SetEase(FadeCurve);
    }
    }
