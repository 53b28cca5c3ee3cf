/*
 * Kills an enemy when an attack swipe crosses it within the player's reach. While enabled it
 * listens to InputController.OnFingerAttackDrag. A drag step is ignored if the game is paused or
 * the player is dead, if the finger's segment from its last to its current world position misses
 * the collider's bounds, or if the player is farther away than
 * PlayerAttackBehaviour.MaxAttackLength. A hit plays the attack animation, shows a word for the
 * distance and recycles this game object.
 */
using Lean;
using UnityEngine;

/// <summary>
/// An enemy: an attack swipe that crosses it within the player's reach kills it.
/// </summary>
public class ObstacleFightBehaviour : MonoBehaviour
{
    private MapObjectBehaviour _mapObjectBehaviour;
    private Collider2D _collider;

    private void Awake()
    {
        _collider = GetComponent<Collider2D>();
    }

    private void OnEnable()
    {
        SingletonNotPersistent<InputController>.Instance.OnFingerAttackDrag += OnFingerAttackDrag;
    }

    private void OnDisable()
    {
        // The unsubscribe is skipped when no InputController instance is found, such as during
        // teardown.
        if (SingletonNotPersistent<InputController>.Instance != null)
        {
            SingletonNotPersistent<InputController>.Instance.OnFingerAttackDrag -= OnFingerAttackDrag;
        }
    }

    /// <summary>
    /// The section the enemy stands on.
    /// </summary>
    public void SetUp(MapObjectBehaviour mapObjectBehaviour)
    {
        _mapObjectBehaviour = mapObjectBehaviour;
    }

    public void GetHit()
    {
        gameObject.Recycle();
    }

    private void OnFingerAttackDrag(LeanFinger finger)
    {
        if (Singleton<PauseGameManager>.Instance.Paused || SingletonNotPersistent<PlayerStatusBehaviour>.Instance.IsDead)
            return;

        if (!Crosses(finger.GetLastWorldPosition(1), finger.GetWorldPosition(1), _collider.bounds))
            return;

        float distance = Vector2.Distance(SingletonNotPersistent<PlayerMovement>.Instance.transform.position, transform.position);
        if (distance > SingletonNotPersistent<PlayerAttackBehaviour>.Instance.MaxAttackLength)
            return;

        SingletonNotPersistent<PlayerAttackBehaviour>.Instance.PlayAttackAnim();
        PlayerAttackDistanceHandler.ShowWord(distance);
        GetHit();
    }

    /// <summary>
    /// Whether the segment from a to b passes through the box (clipped against each axis).
    /// </summary>
    private static bool Crosses(Vector2 a, Vector2 b, Bounds box)
    {
        // The segment is a + t(b - a) for t from 0 to 1. Enter and exit narrow that range one axis
        // at a time, and an empty range means a miss.
        float enter = 0f, exit = 1f;
        for (int axis = 0; axis < 2; axis++)
        {
            float start = axis == 0 ? a.x : a.y;
            float delta = (axis == 0 ? b.x : b.y) - start;
            float min = axis == 0 ? box.min.x : box.min.y;
            float max = axis == 0 ? box.max.x : box.max.y;
            // With no motion on this axis the segment can only hit if it already lies between min
            // and max on it. Dividing by delta would give infinities.
            if (Mathf.Abs(delta) < 1e-6f)
            {
                if (start < min || start > max)
                    return false;
                continue;
            }

            // A negative delta makes t1 larger than t2, hence the Min and Max. Example: a=(0,0),
            // b=(2,0), box x 1..3, y -1..1. On x, t1=0.5 and t2=1.5, so enter becomes 0.5 and exit
            // stays 1. On y there is no motion and 0 is inside, so the swipe crosses.
            float t1 = (min - start) / delta, t2 = (max - start) / delta;
            enter = Mathf.Max(enter, Mathf.Min(t1, t2));
            exit = Mathf.Min(exit, Mathf.Max(t1, t2));
        }

        return enter <= exit;
    }
}
