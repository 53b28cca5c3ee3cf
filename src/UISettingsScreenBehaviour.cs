/*
 * Shows the settings screen with three toggles, each showing the inverse of its setting. A checked
 * toggle means sounds off, music off, or tutorial not yet completed. Listeners are added in
 * OnEnable and removed in OnDisable, and each change is stored at once through the sound and save
 * managers.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISettingsScreenBehaviour : MonoBehaviour
{
    public Toggle SoundsToggle;
    public Toggle MusicToggle;
    public Toggle TutorialToggle;
    public Button BackButton;

    private void OnEnable()
    {
        SoundsToggle.onValueChanged.AddListener(SoundsToggleOnValueChanged);
        MusicToggle.onValueChanged.AddListener(MusicToggleOnValueChanged);
        TutorialToggle.onValueChanged.AddListener(TutorialToggleOnValueChanged);
        BackButton.onClick.AddListener(BackButtonClicked);


        // Listeners are added before these values are set. A Toggle whose value changes here
        // therefore fires its handler, which plays a click and re-applies the same setting.
        SoundsToggle.isOn = !Singleton<SoundManagerController>.Instance.SoundsEnabled;
        MusicToggle.isOn = !Singleton<SoundManagerController>.Instance.MusicEnabled;
        TutorialToggle.isOn = !Singleton<SaveManager>.Instance.LoadTutorialCompleted();
    }

    private void OnDisable()
    {
        SoundsToggle.onValueChanged.RemoveListener(SoundsToggleOnValueChanged);
        MusicToggle.onValueChanged.RemoveListener(MusicToggleOnValueChanged);
        TutorialToggle.onValueChanged.RemoveListener(TutorialToggleOnValueChanged);
        BackButton.onClick.RemoveListener(BackButtonClicked);
    }

    private void SoundsToggleOnValueChanged(bool isOn)
    {
        Singleton<SoundManagerController>.Instance.PlayFx(SoundManagerController.FxType.Click);
        // Negated because a checked toggle means the sounds are disabled.
        Singleton<SoundManagerController>.Instance.ToggleSoundsEnabled(!isOn);
    }

    private void MusicToggleOnValueChanged(bool isOn)
    {
        Singleton<SoundManagerController>.Instance.PlayFx(SoundManagerController.FxType.Click);
        Singleton<SoundManagerController>.Instance.ToggleMusicEnabled(!isOn);
    }

    private void TutorialToggleOnValueChanged(bool isOn)
    {
        Singleton<SoundManagerController>.Instance.PlayFx(SoundManagerController.FxType.Click);
        // Checking the toggle clears the completed flag so the tutorial runs again. Unchecking it
        // stops any active tutorial first, then marks the tutorial completed.
        if (isOn)
        {
            Singleton<SaveManager>.Instance.ResetTutorialCompleted();
        }
        else
        {
            // Deactivate is called only when a tutorial instance exists.
            if (SingletonNotPersistent<UITutorialBehaviour>.Instance != null)
            {
                SingletonNotPersistent<UITutorialBehaviour>.Instance.Deactivate();
            }
            Singleton<SaveManager>.Instance.SaveTutorialCompleted();
        }
    }

    private void BackButtonClicked()
    {
        Singleton<SoundManagerController>.Instance.PlayFx(SoundManagerController.FxType.Click);
        Singleton<UIMain>.Instance.ChangeScreen(UIMain.Screen.Menu);
    }
}
