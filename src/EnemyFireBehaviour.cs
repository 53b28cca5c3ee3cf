using UnityEngine;

/// <summary>
/// Marks a fire-breathing enemy; the map keeps such enemies off platforms and off the first ground
/// spots of a section.
/// </summary>
public class EnemyFireBehaviour : MonoBehaviour
{
}
