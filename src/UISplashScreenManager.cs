/*
 * Shows a splash overlay on Awake and waits in a coroutine until the engine splash screen ends.
 * Update then counts TimeToShowSplash down and fades the image out over half a second before
 * deactivating the overlay.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UISplashScreenManager : MonoBehaviour
{
    public float TimeToShowSplash;
    public Image SplashImage;

    public GameObject SplashGo;

    private bool _timerEnabled;
    private float _timeToShowTemp;

    private void Awake()
    {
        SplashGo.SetActive(true);
        StartCoroutine(EnableTouchAfterSplash());
    }

    private System.Collections.IEnumerator EnableTouchAfterSplash()
    {
        while (Application.isShowingSplashScreen)
        {
            // Waits for as long as the engine splash is showing.
            yield return 0f;
        }

        _timeToShowTemp = TimeToShowSplash;
        _timerEnabled = true;
    }

    private void Update()
    {
        if (_timerEnabled)
        {
            // Unscaled time keeps counting while the game is paused.
            if (_timeToShowTemp > 0)
                _timeToShowTemp -= Time.unscaledDeltaTime;
            else
            {
                // Cleared first so the fade tween starts once, not every frame.
                _timerEnabled = false;
                SplashImage.DOFade(0, 0.5f).SetUpdate(UpdateType.Normal, true).OnComplete(() =>
                {
                    SplashGo.SetActive(false);
                });
            }
        }
    }
}
