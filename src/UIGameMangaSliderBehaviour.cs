/*
 * Counts the mangas collected in a run on a slider. As the value reaches each style's threshold,
 * it raises OnStyleCompleted with that style's index and shows the style's separator. A style
 * whose separator is already active is not reported again.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Slider))]
public class UIGameMangaSliderBehaviour : MonoBehaviour 
{
    [SerializeField]
    private GameObject[] StylesSeparators;

    /// <summary>
    /// Starts with an empty handler, so it can be invoked without a null check.
    /// </summary>
    public System.Action<int> OnStyleCompleted = (a) => { };

    private int[] StylesAmountOfMangas = new int[3];

    private Slider _slider;

	private void Awake ()
	{
        _slider = GetComponent<Slider>();
	}

    public void AddManga()
    {
        HandleAddManga();
    }

    public void AddManga(int amount)
    {
        // Each manga goes through the threshold check on its own, so several styles can complete
        // within one call.
        for (int i = 0; i < amount; i++)
        {
            HandleAddManga();
        }
    }

    private void HandleAddManga()
    {
        _slider.value += 1f;

        for (int i = 0; i < StylesAmountOfMangas.Length; i++)
        {
            if(_slider.value >= StylesAmountOfMangas[i] && !StylesSeparators[i].activeSelf)
            {
                OnStyleCompleted(i);

                if (StylesSeparators[i] != null)
                {
                    StylesSeparators[i].SetActive(true);
                }
            }
        }
    }
}
