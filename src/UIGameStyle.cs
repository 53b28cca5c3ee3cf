/*
 * Handles taps on a map style tile. If the unlock animation object is showing, a tap opens the
 * style-opening popup for this Style; otherwise an unlocked tile forwards the tap to the pack
 * screen, and a locked tile ignores it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIGameStyle : MonoBehaviour, IPointerClickHandler
{
    public MapStyle Style;
    [HideInInspector]
    public RectTransform RectTransform;
    public GameObject OpenStyleLockAnimGo;

    [SerializeField]
    private GameObject _lockedImage;

    /// <summary>
    /// Caches the RectTransform for other code; it is hidden in the inspector.
    /// </summary>
    private void Awake()
    {
        RectTransform = GetComponent<RectTransform>();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (OpenStyleLockAnimGo != null && OpenStyleLockAnimGo.activeInHierarchy)
        {
            Singleton<UIMain>.Instance.OpenPopup(UIMain.Popup.OpenStyle, new object[] { Style });
        }
        else if (!_lockedImage.activeInHierarchy)
        {
            SingletonNotPersistent<UISelectPackScreen>.Instance.OnClick(eventData);
        }
    }

    public void HideLockedImage()
    {
        _lockedImage.SetActive(false);
    }

    public void ActivateOpenPackAnim()
    {
        OpenStyleLockAnimGo.gameObject.SetActive(true);
    }
}
