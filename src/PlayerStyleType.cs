/*
 * Marks a style child object with the CharStyle it represents, which PlayerSwitchStyle matches
 * against.
 */
using UnityEngine;

public class PlayerStyleType : MonoBehaviour
{
    public CharStyle CurrentMapStyle;
}
