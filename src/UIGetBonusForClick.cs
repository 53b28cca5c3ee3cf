/*
 * Grants a one-time currency bonus from a social network button. A saved per-network shared flag
 * decides whether the bonus marker shows and whether a click pays out. A paying click adds the
 * amount, reports it to analytics, saves the flag and rechecks it, which hides the marker and
 * stops further payouts.
 */
using DevToDev;
using UnityEngine;
using UnityEngine.UI;

public class UIGetBonusForClick : MonoBehaviour
{
    public Text AmountText;
    public GameObject BonusGo;
    public int BonusAmount;
    public AnalyticsManager.SocialNetwork SocialType;

    private Button _button;
    private bool _getBonus;

    private void Awake()
    {
        _button = GetComponent<Button>();
        AmountText.text = "+" + BonusAmount;
    }

    /// <summary>
    /// The listener is added here and removed in OnDisable, so enabling the object again never
    /// registers it twice.
    /// </summary>
    private void OnEnable()
    {
        _button.onClick.AddListener(ButtonClicked);
        CheckShared();
    }

    private void OnDisable()
    {
        _button.onClick.RemoveListener(ButtonClicked);
    }

    private void ButtonClicked()
    {
        if (_getBonus)
        {
            Singleton<MangaItemManager>.Instance.AddMangas(BonusAmount);
            Singleton<AnalyticsManager>.Instance.CurrencyAdded(BonusAmount,
                AnalyticsManager.CurrencyType.Manga,
                AccrualType.Earned);
            switch (SocialType)
            {
                case AnalyticsManager.SocialNetwork.Facebook:
                    Singleton<SaveManager>.Instance.SaveFacebookShared();
                    break;
                case AnalyticsManager.SocialNetwork.Twitter:
                    Singleton<SaveManager>.Instance.SaveTwitterShared();
                    break;
            }

            CheckShared();
        }
    }

    /// <summary>
    /// Only Facebook and Twitter have saved flags; any other network counts as not shared, so its
    /// bonus never switches off.
    /// </summary>
    private void CheckShared()
    {
        var alreadyShared = false;
        switch (SocialType)
        {
            case AnalyticsManager.SocialNetwork.Facebook:
                alreadyShared = Singleton<SaveManager>.Instance.LoadFacebookShared();
                break;
            case AnalyticsManager.SocialNetwork.Twitter:
                alreadyShared = Singleton<SaveManager>.Instance.LoadTwitterShared();
                break;
        }

        BonusGo.SetActive(!alreadyShared);
        _getBonus = !alreadyShared;
    }
}
