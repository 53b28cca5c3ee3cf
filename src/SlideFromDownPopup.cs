/*
 * Base for popups whose background slides up from below while a character image fades in, then
 * slides back down while the image fades out. Awake records the background's resting local
 * position, and every state is derived from it and a fixed 500-unit drop. All tweens use
 * independent update, so they still run when Time.timeScale is zero.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public abstract class SlideFromDownPopup : MonoBehaviour
{
    private const float BackgroundDefaultOffset = -500f;

    private const float TimeToOpenCharacter = 0.4f;
    private const float TimeToOpenBackground = 0.8f;
    private const float TimeToClose = 0.5f;

    public Transform Background;
    public Image Character;


    private Vector3 _storedBackgroundPos;

    protected virtual void Awake()
    {
        _storedBackgroundPos = Background.localPosition;

        Character.DOFade(0f, 0f).SetUpdate(UpdateType.Normal, true);

        Background.localPosition = new Vector2(_storedBackgroundPos.x,
            _storedBackgroundPos.y - Mathf.Abs(BackgroundDefaultOffset));
    }

    /// <summary>
    /// Returns to the hidden start state, so the next Open begins from the same offset whether or
    /// not Hide ran.
    /// </summary>
    protected virtual void OnDisable()
    {
        Character.DOFade(0f, 0f).SetUpdate(UpdateType.Normal, true);

        Background.localPosition = new Vector2(_storedBackgroundPos.x,
            _storedBackgroundPos.y - Mathf.Abs(BackgroundDefaultOffset));
    }

    /// <summary>
    /// Resets the background to 500 below rest before tweening up, so the end point equals the
    /// stored position. Example: a rest y of 100 starts at -400 and rises to 100 over 0.8 s.
    /// </summary>
    public virtual void Open(params object[] param)
    {
        Background.transform.localPosition = new Vector2(_storedBackgroundPos.x,
            _storedBackgroundPos.y - Math.Abs(BackgroundDefaultOffset));

        var finisBackgroundPosition = new Vector3(Background.localPosition.x,
            Background.localPosition.y + Math.Abs(BackgroundDefaultOffset));
        Character.DOFade(1f, TimeToOpenCharacter).SetUpdate(UpdateType.Normal, true);
        Background.DOLocalMove(finisBackgroundPosition, TimeToOpenBackground).SetUpdate(UpdateType.Normal, true);
    }

    /// <summary>
    /// Slides 500 down from wherever the background is now, then deactivates the object before
    /// calling onComplete, which may be null.
    /// </summary>
    public virtual void Hide(Action onComplete = null)
    {
        Character.DOFade(0f, TimeToClose).SetUpdate(UpdateType.Normal, true);
        Background.DOLocalMove(
                new Vector2(Background.localPosition.x, Background.localPosition.y - Math.Abs(BackgroundDefaultOffset)),
                TimeToClose).SetUpdate(UpdateType.Normal, true)
            .OnComplete(() =>
            {
                gameObject.SetActive(false);
                if (onComplete != null)
                {
                    onComplete();
                }
            });
    }
}
