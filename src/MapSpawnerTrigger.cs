/*
 * Raises OnTriggerEntered with this trigger's configured side when a Player-tagged collider
 * enters. The empty default delegate lets Invoke run without subscribers.
 */
using UnityEngine;

public class MapSpawnerTrigger : MonoBehaviour
{
    public enum PosType
    {
        Left,
        Right
    }

    public PosType CurrentPosType;

    public System.Action<PosType> OnTriggerEntered = delegate { };

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            OnTriggerEntered.Invoke(CurrentPosType);
        }
    }
}
