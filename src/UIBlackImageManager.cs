/*
 * Fades a full-screen black overlay in and out with DOTween. The tweens run independently of
 * Time.timeScale, so they still play while the game is paused.
 */
using DG.Tweening;
using UnityEngine;

public class UIBlackImageManager : Singleton<UIBlackImageManager>
{
    [SerializeField]
    GameObject _blackImageGo;
    [SerializeField]
    CanvasGroup _canvasGroup;

    private void OnEnable()
    {
        _canvasGroup.alpha = 0;
    }

    public void ToBlack(System.Action onComplete)
    {
        // The fade always starts from full transparency; a previous fade still running is killed.
        _canvasGroup.DOKill();
        _canvasGroup.alpha = 0;
        _blackImageGo.SetActive(true);

        _canvasGroup.DOFade(1, Config.UIBlackImageAfterWinStyleTime).SetUpdate(UpdateType.Normal, true).OnComplete(() =>
        {
            onComplete();
        });
    }

    public void ToTransparent()
    {        
        // Fades out only when a fade to black has reached full opacity. Any other alpha leaves the
        // overlay as it is, and the overlay is deactivated when the fade ends.
        if (_canvasGroup.alpha == 1)
        {
            _canvasGroup.DOFade(0, Config.UIBlackImageAfterWinStyleTime).SetUpdate(UpdateType.Normal, true).OnComplete(() =>
            {
                _blackImageGo.SetActive(false);
            });         
        }        
    }
}
