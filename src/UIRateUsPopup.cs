/*
 * Rate-us prompt with five star toggles. Choosing stars 0 to 3 opens the feedback email and closes
 * the popup. Choosing star 4 opens the store review after a short delay. In both cases SelectRate
 * fills the stars up to the one chosen and saves a flag so the prompt is not shown again.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRateUsPopup : SlideFromDownPopup
{
    public Toggle Star0Toggle;
    public Toggle Star1Toggle;
    public Toggle Star2Toggle;
    public Toggle Star3Toggle;
    public Toggle Star4Toggle;
    public Button CloseButton;

    /// <summary>
    /// Same toggles as the five public fields, in order, so an array index matches the star's
    /// rating position.
    /// </summary>
    private Toggle[] _starToggles;
    /// <summary>
    /// Guard that is true while SelectRate changes toggle states, so the value-change events those
    /// changes raise return early instead of acting as new taps.
    /// </summary>
    private bool _disableAfterTouch;
    
    private void OnEnable()
    {
        Singleton<AnalyticsManager>.Instance.LogScreen("RateUs");

        CloseButton.onClick.AddListener(CloseButtonClicked);
        Star0Toggle.onValueChanged.AddListener(Star0ValueChanged);
        Star1Toggle.onValueChanged.AddListener(Star1ValueChanged);
        Star2Toggle.onValueChanged.AddListener(Star2ValueChanged);
        Star3Toggle.onValueChanged.AddListener(Star3ValueChanged);
        Star4Toggle.onValueChanged.AddListener(Star4ValueChanged);
        
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        CloseButton.onClick.RemoveListener(CloseButtonClicked);
        Star0Toggle.onValueChanged.RemoveListener(Star0ValueChanged);
        Star1Toggle.onValueChanged.RemoveListener(Star1ValueChanged);
        Star2Toggle.onValueChanged.RemoveListener(Star2ValueChanged);
        Star3Toggle.onValueChanged.RemoveListener(Star3ValueChanged);
        Star4Toggle.onValueChanged.RemoveListener(Star4ValueChanged);
    }

    protected override void Awake()
    {
        base.Awake();
        // The array is built in Awake, before any OnEnable can fire a toggle callback that reaches
        // SelectRate.
        _starToggles = new Toggle[5];
        _starToggles[0] = Star0Toggle;
        _starToggles[1] = Star1Toggle;
        _starToggles[2] = Star2Toggle;
        _starToggles[3] = Star3Toggle;
        _starToggles[4] = Star4Toggle;
    }

    private void EmailUs()
    {
        Singleton<SoundManagerController>.Instance.PlayFx(SoundManagerController.FxType.Click);
        Singleton<SocialManager>.Instance.SendEmail();
        Singleton<UIMain>.Instance.ClosePopup(UIMain.Popup.RateUs);
    }

    private void CloseButtonClicked()
    {
        Singleton<SoundManagerController>.Instance.PlayFx(SoundManagerController.FxType.Click);
        Singleton<UIMain>.Instance.ClosePopup(UIMain.Popup.RateUs);
    }

    /// <summary>
    /// The isOn value is ignored, so a tap that turns a star off counts as a rating too.
    /// </summary>
    private void Star0ValueChanged(bool isOn)
    {
        if (_disableAfterTouch)
        {
            return;
        }
        
        // EmailUs closes the popup before SelectRate fills the stars and saves the flag.
        EmailUs();
        SelectRate(0);
    }
    
    private void Star1ValueChanged(bool isOn)
    {
        if (_disableAfterTouch)
        {
            return;
        }
        
        EmailUs();
        SelectRate(1);
    }
    
    private void Star2ValueChanged(bool isOn)
    {
        if (_disableAfterTouch)
        {
            return;
        }
        
        EmailUs();
        SelectRate(2);
    }
    
    private void Star3ValueChanged(bool isOn)
    {
        if (_disableAfterTouch)
        {
            return;
        }
        
        EmailUs();
        SelectRate(3);
    }
    
    private void Star4ValueChanged(bool isOn)
    {
        if (_disableAfterTouch)
        {
            return;
        }
        
        // Star 4 is the only one that skips the email and goes to the store review instead.
        SelectRate(4);
        // The half-second delay lets the filled stars show before the store opens. It runs in
        // real time, since the dead screen that opens this popup can be paused.
        Singleton<OtherUtils>.Instance.WaitForSeconds(0.5f, ()=> { Singleton<SocialManager>.Instance.OpenReview();}, true);
    }

    private void SelectRate(int index)
    {
        if (!_disableAfterTouch)
        {
            _disableAfterTouch = true;
        }
        
        // Stars up to and including the index are set on and the rest off; for index 2, stars 0 to
        // 2 light up and stars 3 and 4 go dark.
        for (int i = 0; i < _starToggles.Length; i++)
        {
            if (i <= index)
            {
                _starToggles[i].isOn = true;
            }
            else
            {
                _starToggles[i].isOn = false;
            }
        }

        // The guard is cleared once the toggles are set, so later taps are handled again.
        _disableAfterTouch = false;
        // Saved on every rating, whichever star was chosen.
        Singleton<SaveManager>.Instance.SaveDontShowRateUs();
    }
}
