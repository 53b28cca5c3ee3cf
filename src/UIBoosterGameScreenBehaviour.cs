/*
 * Shows a booster's on-screen indicator: it fades the indicator in, fills a grey overlay over the
 * booster's remaining time, then fades it out. Show and Hide kill running tweens first, so a new
 * call replaces the old sequence instead of stacking on it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIBoosterGameScreenBehaviour : MonoBehaviour
{
    public BoosterType Type;
    private const float FadeTime = 0.5f;

    [SerializeField]
    private CanvasGroup _canvasGroup;

    [SerializeField]
    private Image _greyImage;

    private const float FillBack = 0.2f;

    private void OnEnable()
    {
        _greyImage.fillAmount = 0f;
        _canvasGroup.alpha = 0f;
    }

    private void OnDisable()
    {
        _greyImage.fillAmount = 0f;
        _greyImage.DOKill();
        transform.DOKill();
    }

    /// <summary>
    /// time covers the fade-in plus the fill. Example: time 5 gives a 0.5 s fade-in and a 4.5 s
    /// fill, followed by a further 0.5 s fade-out.
    /// </summary>
    public void Show(float time)
    {
        transform.DOKill();
        _greyImage.DOKill();
        _canvasGroup.DOKill();

        _greyImage.DOFillAmount(0f, FillBack);
        var timeToFill = time - FadeTime;
        FadeIn(() => { StartFillGreyImage(timeToFill, () => { FadeOut(); }); });
    }

    public void Hide()
    {
        _greyImage.DOKill();
        transform.DOKill();
        _canvasGroup.DOKill();
        FadeOut();
    }

    /// <summary>
    /// Fades to invisible and resets the fill once it finishes.
    /// </summary>
    private void FadeOut()
    {
        _canvasGroup.DOFade(0f, FadeTime).OnComplete(() => { _greyImage.fillAmount = 0f; });
    }

    /// <summary>
    /// Fades to visible before calling onComplete.
    /// </summary>
    private void FadeIn(System.Action onComplete)
    {
        _greyImage.fillAmount = 0f;
        _canvasGroup.DOFade(1f, FadeTime).OnComplete(() => { onComplete.Invoke(); });
    }

    private void StartFillGreyImage(float time, System.Action onComplete)
    {
        _greyImage.DOFillAmount(1f, time).OnComplete(() => { onComplete.Invoke(); });
    }
}
