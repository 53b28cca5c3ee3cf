/*
 * Switches the player's visible character style. The MapStyle overload finds each CharStyle whose
 * list in AccordanceCharStyles contains that map style and applies it. The CharStyle overload
 * hides every child of the animator's styles container and shows the ones whose PlayerStyleType
 * matches. It then has the animator pick up the current skeleton animation.
 */
using UnityEngine;

public class PlayerSwitchStyle : SingletonNotPersistent<PlayerSwitchStyle>
{
    public CharStyle CurrentStyle;

    public void ChangeStyle(MapStyle mapStyle)
    {
        foreach (var pair in Singleton<SettingsGameManager>.Instance.AccordanceCharStyles)
        {
            for (int i = 0; i < pair.Value.Count; i++)
            {
                if (mapStyle == pair.Value[i])
                {
                    ChangeStyle(pair.Key);
                    // The break leaves only the inner loop. If several keys list this map style,
                    // each is applied in turn and the last one wins.
                    break;
                }
            }
        }
    }

    public void ChangeStyle(CharStyle style)
    {
        DisableAllChildrens();

        CurrentStyle = style;

        for (int i = 0; i < SingletonNotPersistent<PlayerAnimatorController>.Instance.StylesContainerTr.childCount; i++)
        {
            // Children without PlayerStyleType stay hidden, and every child that matches is shown.
            if (SingletonNotPersistent<PlayerAnimatorController>.Instance.StylesContainerTr.GetChild(i).GetComponent<PlayerStyleType>() != null && SingletonNotPersistent<PlayerAnimatorController>.Instance.StylesContainerTr.GetChild(i).GetComponent<PlayerStyleType>().CurrentMapStyle == style)
            {
                SingletonNotPersistent<PlayerAnimatorController>.Instance.StylesContainerTr.GetChild(i).gameObject.SetActive(true);
                            }
                }

        SingletonNotPersistent<PlayerAnimatorController>.Instance.SetCurrentSkeletonAnimation();
            }

    private void DisableAllChildrens()
    {
        for (int i = 0; i < SingletonNotPersistent<PlayerAnimatorController>.Instance.StylesContainerTr.childCount; i++)
        {
            SingletonNotPersistent<PlayerAnimatorController>.Instance.StylesContainerTr.GetChild(i).gameObject.SetActive(false);
                }
    }
}
