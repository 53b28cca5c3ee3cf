/*
 * Shows a full-screen loading overlay, with a random background and a spinning indicator, while a
 * scene loads asynchronously. The game stays paused until the new scene is active and the overlay
 * has faded. The Loading flag is true from LoadLevel until that fade finishes, and UIGameScreen
 * reads it before pausing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.Collections;
using DG.Tweening;

public class UILoadingBehaviour : Singleton<UILoadingBehaviour>
{
	public bool Loading = false;
	public float TimeToFadeOut;
	public Transform BackgroundsParent;
	public Transform IndicatorTr;
	public GameObject LoadingInicationGo;

	private CanvasGroup _canvasGroup;

	private List<GameObject> _backgrounds = new List<GameObject>();

	protected override bool Awake()
	{
		// When base.Awake reports false, the rest of the setup is skipped.
		if(!base.Awake())
		{
			return false;
		}

		_canvasGroup = GetComponent<CanvasGroup>();

		for (int i = 0; i < BackgroundsParent.childCount; i++) 
		{
			_backgrounds.Add(BackgroundsParent.GetChild(i).gameObject);
		}

		DisableAllBackgrounds();
        Toggle(false);
		_canvasGroup.alpha = 0f;

		return true;
	}

	public void LoadLevel(string levelName)
	{
		System.GC.Collect();

		Loading = true;
        DisableAllBackgrounds();

		// BackgroundsParent needs at least one child here; the integer Random.Range excludes its
		// upper bound, so any child can be picked.
		int rndIndex = Random.Range(0, _backgrounds.Count);
        _backgrounds[rndIndex].SetActive(true);
		_canvasGroup.alpha = 1f;

		// Speed-based: -5400 degrees at 100 degrees per second is 54 seconds of turning, and
		// SetUpdate(true) keeps it running on unscaled time while the game is paused.
		IndicatorTr.DORotate (new Vector3(0,0,-5400), 100, RotateMode.FastBeyond360).SetSpeedBased().SetUpdate (true);

        Toggle(true);

		Singleton<PauseGameManager>.Instance.TogglePause(true);
		// Pause is requested twice, once without and once with this object; only the request tied
		// to this object is released in LevelLoaded.
		Singleton<PauseGameManager>.Instance.TogglePause(true, gameObject);

        StartCoroutine(_LoadLevelCoroutine(levelName));
	}

	private IEnumerator _LoadLevelCoroutine(string levelName)
	{
		// Waits one frame before the load starts.
		yield return 0;

		AsyncOperation ao = SceneManager.LoadSceneAsync(levelName);
		ao.allowSceneActivation = false;

		while(!ao.isDone)
		{
			// While activation is held back, Unity stops progress at 0.9; at that point activation
			// is allowed once and the fade-out is scheduled.
			if(ao.progress == 0.9f && !ao.allowSceneActivation)
			{
				ao.allowSceneActivation = true;
				LevelLoaded ();
			}

			yield return 0;
		}
	}

    private void LevelLoaded()
    {
        // The overlay stays for Config.AddTimeToOpenAfterSceneLoaded more, then fades on unscaled
        // time, stops the spinner, hides itself, clears Loading and releases its pause.
        Singleton<OtherUtils>.Instance.WaitForSeconds(Config.AddTimeToOpenAfterSceneLoaded, () =>
            {
                _canvasGroup.DOFade(0f, TimeToFadeOut).SetUpdate(true).OnComplete(() =>
                    {
                        IndicatorTr.DOKill();
						Toggle(false);

						Loading = false;

                        Singleton<PauseGameManager>.Instance.TogglePause(false, gameObject);
                    });
            });
    }

	private void DisableAllBackgrounds()
	{
		for (int i = 0; i < _backgrounds.Count; i++) 
		{
			_backgrounds[i].SetActive(false);
		}
	}

	private void Toggle(bool isOn)
	{
		BackgroundsParent.gameObject.SetActive(isOn);
		LoadingInicationGo.gameObject.SetActive(isOn);
	}
}
