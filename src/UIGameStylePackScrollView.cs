/*
 * Holds the style entries of one pack's scroll view and answers lookups by MapStyle. Each lookup
 * scans _packs in order and takes the first entry with that Style. GetGameStyle, GetPos and
 * GetRcTr log an error and return null when nothing matches, while ContainsStyle checks without
 * logging. ActivateStyles unlocks the entries up to one past the last completed style and plays
 * the opening animation on the entry after them.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGameStylePackScrollView : MonoBehaviour
{
    public GameStylesPack.GameStylePack PackType;
    public Transform Content;
    public RectTransform ContentRcTr;
    public ScrollRect ScrollRect;

    [SerializeField]
    UIGameStyle[] _packs;

    public UIGameStyle GetGameStyle(MapStyle mapStyle)
    {
        UIGameStyle result = null;

        for (int i = 0; i < _packs.Length; i++)
        {
            if (_packs[i].Style == mapStyle)
            {
                result = _packs[i];
                break;
            }
        }

        if (result == null)
        {
            Debug.LogError("Result == null");
        }

        return result;
    }

    public bool ContainsStyle(MapStyle mapStyle)
    {
        bool result = false;

        for (int i = 0; i < _packs.Length; i++)
        {
            if (_packs[i].Style == mapStyle)
            {
                result = true;
                break;
            }
        }

        return result;
    }

    public void ActivateStyles(int lastCompletedStyleIndex)
    {       
        int lastActiveStyle = -1;

        for (int i = 0; i < _packs.Length; i++)
        {           
            // Compares the style's enum value with the index. With lastCompletedStyleIndex 2,
            // every entry whose style value is 3 or less is unlocked, and lastActiveStyle ends as
            // the last array slot that matched.
            if ((int)_packs[i].Style <= lastCompletedStyleIndex + 1)
            {
                _packs[i].HideLockedImage();

                lastActiveStyle = i;
            }
        }

        if (lastCompletedStyleIndex == -1)
        {
            // With nothing completed, only the style of value 0 or less is open and the animation
            // goes straight to the second slot, so _packs needs at least two entries.
            _packs[1].ActivateOpenPackAnim();
        }
        else if (lastActiveStyle != -1 && lastActiveStyle + 1 < _packs.Length)
        {
            // The slot after the last unlocked one is treated as the next style to open, so _packs
            // is expected in ascending Style order, and the animation is skipped at the end of the
            // array.
            _packs[lastActiveStyle + 1].ActivateOpenPackAnim();
        }
    }

    public Transform GetPos(MapStyle mapStyle)
    {
        Transform result = null;

        for (int i = 0; i < _packs.Length; i++)
        {            
            if (_packs[i].Style == mapStyle)
            {
                result = _packs[i].transform;
                break;
            }
        }

        if (result == null)
        {
            Debug.LogError("Result == null");
        }

        return result;
    }

    public RectTransform GetRcTr(MapStyle mapStyle)
    {
        RectTransform result = null;

        for (int i = 0; i < _packs.Length; i++)
        {           
            if (_packs[i].Style == mapStyle)
            {
                result = _packs[i].GetComponent<RectTransform>();
                break;
            }
        }

        if (result == null)
        {
            Debug.LogError("Result == null");
        }

        return result;
    }
}
