/*
 * Fades a heart image fully in or out over 0.3 s, or instantly when quick is set, and tracks
 * whether the heart counts as empty. Empty changes at once, before the fade ends.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIHeart : MonoBehaviour
{
    public Image Image;
    public bool Empty = true;

    public void Fill(bool quick = false)
    {
        var time = 0.3f;
        if (quick) time = 0f;
        Image.DOFade(1f, time).SetUpdate(UpdateType.Normal, true);
        Empty = false;
    }

    public void UnFill(bool quick = false)
    {
        var time = 0.3f;
        if (quick) time = 0f;

        Image.DOFade(0f, time).SetUpdate(UpdateType.Normal, true);
        Empty = true;
    }
}
