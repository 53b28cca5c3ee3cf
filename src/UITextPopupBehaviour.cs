/*
 * Fades a text popup in and out through its CanvasGroup. Show sets the text and color; when timer
 * based, it schedules Hide after Config.ShowTextPopupTime once the one-second fade-in completes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UITextPopupBehaviour : MonoBehaviour
{
    private Text _text;
    private CanvasGroup _canvasGroup;


    void Awake()
    {
        _text = GetComponent<Text>();
        _canvasGroup = GetComponent<CanvasGroup>();
        // Starts invisible so nothing shows before Show is called.
        _canvasGroup.alpha = 0;
    }

    public void Show(string text, Color color, bool isTimerBased = false)
    {
        _text.color = color;
        _text.text = text;
        _canvasGroup.DOFade(1, 1f).SetUpdate(UpdateType.Normal, true).OnComplete(() =>
        {
            if (isTimerBased)
            {
                Singleton<OtherUtils>.Instance.WaitForSeconds(Config.ShowTextPopupTime, Hide, true);
            }
        });
    
    }

    public void Hide()
    {
        _canvasGroup.DOFade(0, 1f).SetUpdate(UpdateType.Normal, true);
    }
}
