/*
 * Shows the style-selection screen for the currently selected game style pack. On enable it shows
 * only that pack's scroll view, unlocks completed styles, restores the saved style and scrolls the
 * list so that style is in view. Update then keeps the selecting frame on the chosen style while
 * the list scrolls. OnClick changes the choice, saves it and tweens the frame to the new style.
 * During the tween, _movingToNewPos and the disabled ScrollRect keep Update and scrolling from
 * interfering. Play switches to the game screen and loads a level, and Back returns to the menu.
 */
using System.Collections.Generic;
using AchievementsSuite;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UISelectPackScreen : SingletonNotPersistent<UISelectPackScreen>
{

    /// <summary>
    /// Seconds the frame tween takes in ChangeSelectingFramePos.
    /// </summary>
    private const float MoovingSelectingFrameTime = 0.4f;
    
    public List<UIGameStylePackScrollView> GameStyleScrollViews;
    public RectTransform SelectingFrameImage;
    public Button PlayButton;
    public Button BackButton;

    
    private UIGameStylePackScrollView _selectedStylePack;
    /// <summary>
    /// True while the frame tween runs. Update stops pinning the frame during that time so the
    /// tween can move it.
    /// </summary>
    private bool _movingToNewPos;
    private MapStyle _selectedMapStyle;
    private RectTransform _rectTransform;
    
    private void Awake()
    {
        _rectTransform = GetComponent<RectTransform>();
        // Runs once per instance of this screen, not on every enable.
        AchievementsSuiteManager.UpdateMeasurer(MeasurerType.LogIn, 1);
    }
    

    private void OnEnable()
    {
        GameStylesPack.GameStylePack packType = Config.SelectedGameStylesPack.PackType;
        List<UIGameStylePackScrollView> otherStylesPacks = new List<UIGameStylePackScrollView>();

        // If several scroll views share the pack type, the last one found is selected.
        for (int i = 0; i < GameStyleScrollViews.Count; i++)
        {
            if (GameStyleScrollViews[i].PackType == packType)
            {
                _selectedStylePack = GameStyleScrollViews[i];
            }
            else
            {
                otherStylesPacks.Add(GameStyleScrollViews[i]);
            }
        }
        _selectedStylePack.gameObject.SetActive(true);

        for (int i = 0; i < otherStylesPacks.Count; i++)
        {
            otherStylesPacks[i].gameObject.SetActive(false);
        }
        
        ActivateCompletedStyles();
        
        _selectedMapStyle =
            Singleton<SaveManager>.Instance.LoadSelectedMapStyle(Config.SelectedGameStylesPack.PackType);
        
        // SnapTo needs the pack's scroll view active and its styles set up, so it comes after the
        // steps above.
        SnapTo(_selectedStylePack.GetRcTr(_selectedMapStyle));
        
        BackButton.onClick.AddListener(BackButtonClicked);
        PlayButton.onClick.AddListener(PlayButtonClicked);
        // Unlike the menu's check, this one runs at once on enable, with no delay.
        if (AchievementsSuiteManager.HasCompletedAchievements())
        {
            //OpenAchievementCompletedPopup
            Singleton<UIMain>.Instance.OpenPopup(UIMain.Popup.AchievementCompleted,
                new object[] { AchievementsSuiteManager.GetCompletedNotTakenAchievements() });
        }
    }

    private void OnDisable()
    {
        BackButton.onClick.RemoveListener(BackButtonClicked);
        PlayButton.onClick.RemoveListener(PlayButtonClicked);
    }

    private void Update()
    {

        if (!_movingToNewPos)
        {
            // The frame is repositioned every frame so it follows the style as the list scrolls.
            SelectingFrameImage.position = _selectedStylePack.GetPos(_selectedMapStyle).position;
        }
    }

    private void PlayButtonClicked()
    {
        Singleton<SoundManagerController>.Instance.PlayFx(SoundManagerController.FxType.Click);
        Singleton<UIMain>.Instance.ChangeScreen(UIMain.Screen.Game);
        // The screen change comes first. SceneHandler.HandleVolumeScene chooses the scene to load.
        Singleton<UILoadingBehaviour>.Instance.LoadLevel(SceneHandler.HandleVolumeScene());
    }

    private void BackButtonClicked()
    {
        Singleton<SoundManagerController>.Instance.PlayFx(SoundManagerController.FxType.Click);
        Singleton<UIMain>.Instance.ChangeScreen(UIMain.Screen.Menu);
    }

    public void ActivateCompletedStyles()
    {
        int lastCompletedMapStyleIndex =
            Singleton<SaveManager>.Instance.LoadLastCompletedGameStyle(Config.SelectedGameStylesPack.PackType);

        // The first style of either pack is always unlocked: AttackOnTitans is checked first, then
        // Bleach. Later styles unlock from the saved index of the last completed style.
        if (_selectedStylePack.ContainsStyle(MapStyle.AttackOnTitans))
        {
            _selectedStylePack.GetGameStyle(MapStyle.AttackOnTitans).HideLockedImage();
        }
        else if (_selectedStylePack.ContainsStyle(MapStyle.Bleach))
        {
            _selectedStylePack.GetGameStyle(MapStyle.Bleach).HideLockedImage();
        }

        _selectedStylePack.ActivateStyles(lastCompletedMapStyleIndex);
    }

    public void OnClick(PointerEventData eventData)
    {
        UIGameStyle selectedMapStyle = null;

        // Among the hovered objects, the last one carrying a UIGameStyle wins. If none has one,
        // the click changes nothing.
        for (int i = 0, size = eventData.hovered.Count; i < size; i++)
        {
            if (eventData.hovered[i].GetComponent<UIGameStyle>() != null)
            {
                selectedMapStyle = eventData.hovered[i].GetComponent<UIGameStyle>();
            }
        }

        if (selectedMapStyle != null)
        {
            _selectedMapStyle = selectedMapStyle.Style;
            Singleton<SaveManager>.Instance.SaveSelectedStyle(_selectedMapStyle,
                Config.SelectedGameStylesPack.PackType);
            // Kills any running frame tween without completing it, so its OnComplete does not
            // fire. The new tween started next restores the flag and the ScrollRect when it
            // finishes.
            SelectingFrameImage.transform.DOKill();
            ChangeSelectingFramePos();
        }
    }

    private void ChangeSelectingFramePos()
    {
        _movingToNewPos = true;
        _selectedStylePack.ScrollRect.enabled = false;
        
        // SetUpdate with true makes the tween ignore Time.timeScale, so the frame still moves
        // while the game is paused.
        SelectingFrameImage.transform
            .DOMove(_selectedStylePack.GetPos(_selectedMapStyle).position, MoovingSelectingFrameTime)
            .SetUpdate(UpdateType.Normal, true)
            .OnComplete(() =>
            {
                _selectedStylePack.ScrollRect.enabled = true;
                _movingToNewPos = false;
            });
    }

    private Vector3 GetStylePos(MapStyle selectedMapStyle)
    {
        return _selectedStylePack.GetPos(selectedMapStyle).position;
    }

    /// <summary>
    /// ForceUpdateCanvases makes positions current before the math runs. Both points are taken in
    /// the scroll rect's local space. The content's x minus the target's x, plus half this screen's
    /// width, gives the content's anchored x, and y is fixed at 0. Example: content at local x
    /// -100, target at 700 and width 1080 gives -100 - 700 + 540 = -260.
    /// </summary>
    public void SnapTo(RectTransform target)
    {
        Vector2 offset = new Vector2(_rectTransform.rect.width / 2f, 0);
        Canvas.ForceUpdateCanvases();
 
        Vector2 pos = 
            (Vector2)_selectedStylePack.ScrollRect.transform.InverseTransformPoint(_selectedStylePack.ContentRcTr.position)
            - (Vector2)_selectedStylePack.ScrollRect.transform.InverseTransformPoint(target.position) + offset;

        pos.y = 0;
        
        _selectedStylePack.ContentRcTr.anchoredPosition = pos;
    }

    
} 
