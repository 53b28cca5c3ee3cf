using UnityEngine;

/// <summary>
/// Trigger at the end of a map's closing section: the player reaching it has finished the map.
/// </summary>
public class TriggerEndMapBehaviour : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            SingletonNotPersistent<MapManager>.Instance.OnMapEnd(GetComponentInParent<MapBehaviour>());
        }
    }
}
