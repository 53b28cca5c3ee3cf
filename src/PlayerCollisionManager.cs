/*
 * Detects obstacle contact and probes what lies under the player. The collision callbacks kill the
 * player on an "Obstacle" hit unless god mode or immortality is on. In god mode they hit any
 * obstacle that has ObstacleFightBehaviour. The ground and platform checks cast two short downward
 * rays from just inside the bottom corners of the player's BoxCollider2D, then read the hits by
 * tag. Update runs CheckPlatform while the player falls. _boxCollider2D is set in Awake, so the
 * ray methods need Awake to have run first.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerCollisionManager : SingletonNotPersistent<PlayerCollisionManager>
{
    /// <summary>
    /// Each probe ray reaches 0.3 units down from its start point.
    /// </summary>
    private const float RayToGroundLength = 0.3f;
    /// <summary>
    /// Because this is negative, the start y is center.y - (extents.y - 0.01), which is 0.01 above
    /// the collider's bottom edge. For example, with center y 2 and extents y 0.5, the bottom edge
    /// is at 1.5 and the rays start at 1.51.
    /// </summary>
    private const float RayToGroundOffsetY = -0.01f;
    /// <summary>
    /// Moves each ray 0.05 inward from its side edge, so the two rays sit just inside the box's
    /// left and right sides.
    /// </summary>
    private const float RayToGroundOffsetX = 0.05f;

    private BoxCollider2D _boxCollider2D;

    private void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.CompareTag("Obstacle"))
        {
            // The player dies only when neither flag is set. An immortal player without god mode
            // falls into the else branch, where the god-mode check stops the hit, so the obstacle
            // is left untouched.
            if (!SingletonNotPersistent<PlayerStatusBehaviour>.Instance.IsGodMode && !SingletonNotPersistent<PlayerStatusBehaviour>.Instance.IsImmortal)
            {
                SingletonNotPersistent<PlayerStatusBehaviour>.Instance.Dead();
                    }
            else
            {
                if (other.gameObject.GetComponent<ObstacleFightBehaviour>() != null && SingletonNotPersistent<PlayerStatusBehaviour>.Instance.IsGodMode)
                {
                    other.gameObject.GetComponent<ObstacleFightBehaviour>().GetHit();
                }
            }
        }
    }

    private void OnCollisionStay2D(Collision2D other)
    {
        if (other.gameObject.CompareTag("Obstacle"))
        {
            if (!SingletonNotPersistent<PlayerStatusBehaviour>.Instance.IsGodMode && !SingletonNotPersistent<PlayerStatusBehaviour>.Instance.IsImmortal)
            {
                SingletonNotPersistent<PlayerStatusBehaviour>.Instance.Dead();
            }
            else
            {
                if (other.gameObject.GetComponent<ObstacleFightBehaviour>() != null && SingletonNotPersistent<PlayerStatusBehaviour>.Instance.IsGodMode)
                {
                    other.gameObject.GetComponent<ObstacleFightBehaviour>().GetHit();
                    // Unlike the enter handler, the stay handler also calls Recycle on the
                    // obstacle after hitting it.
                    other.gameObject.Recycle();
                    }
            }
        }
    }

    private void Awake()
    {
        _boxCollider2D = GetComponent<BoxCollider2D>();
    }

    private void Update()
    {
        // The check runs only while the player moves downward, so platforms the player rises
        // through are not changed here.
        if (SingletonNotPersistent<PlayerMovement>.Instance.Rigidbody2D.velocity.y < 0)
        {
            CheckPlatform();
        }
    }

    public bool IsOnGroundOrPlatform()
    {
        // Key 0 of IsOnPlatform's result holds a boxed bool, so it is cast before the OR.
        return IsOnGround() || (bool) IsOnPlatform()[0];
    }

    /// <summary>
    /// Returns key 0 as a bool and key 1 as a List&lt;GameObject&gt; of the platform objects hit by
    /// either ray. A platform under both rays appears twice. With no hits, key 0 is false and key 1
    /// is an empty list.
    /// </summary>
    public Dictionary<int, object> IsOnPlatform()
    {
        Dictionary<int,object> result = new Dictionary<int, object>();
        List<GameObject> platforms = new List<GameObject>();
        RaycastHit2D[] bottomLeftPointHits = GetBottomPointRays()[0];
        RaycastHit2D[] bottomRightPointHits = GetBottomPointRays()[1];

        // Both calls share one result: key 0 is true when either ray hits a platform, and the
        // platform list collects hits from both rays.
        HandleBottomPointsHits(ref bottomLeftPointHits, ref result, ref platforms);

        HandleBottomPointsHits(ref bottomRightPointHits, ref result, ref platforms);
        result[1] = platforms;
        return result;
    }

    /// <summary>
    /// ORs this ray's platform flag into result[0].
    /// </summary>
    private void HandleBottomPointsHits(ref RaycastHit2D[] bottomPointHits, ref Dictionary<int, object> result, ref List<GameObject> platforms)
    {
        var isPlatform = false;
        for (int i = 0; i < bottomPointHits.Length; i++)
        {
            if (bottomPointHits[i].collider.CompareTag("Platform"))
            {
                isPlatform = true;
                platforms.Add(bottomPointHits[i].collider.gameObject);
            }
        }

        // The first call adds key 0 and the second ORs into it. For example, left false and right
        // true give true.
        if (result.ContainsKey(0))
        {
            result[0] = (bool)result[0] || isPlatform;
        }
        else
        {
            result.Add(0, isPlatform);
        }
    }

    public bool IsOnGround()
    {
        RaycastHit2D[] bottomLeftPointHits = GetBottomPointRays()[0];
        RaycastHit2D[] bottomRightPointHits = GetBottomPointRays()[1];

        // The left ray's hits are checked first, and the first hit tagged "Ground" on either ray
        // returns true at once.
        for (int i = 0; i < bottomLeftPointHits.Length; i++)
        {
            if (bottomLeftPointHits[i].collider.CompareTag("Ground"))
            {
                return true;
            }
        }

        for (int i = 0; i < bottomRightPointHits.Length; i++)
        {
            if (bottomRightPointHits[i].collider.CompareTag("Ground"))
            {
                return true;
            }
        }
        return false;
    }

    public void CheckPlatform()
    {
        RaycastHit2D[] bottomLeftPointHits = GetBottomPointRays()[0];
        RaycastHit2D[] bottomRightPointHits = GetBottomPointRays()[1];

        for (int i = 0; i < bottomLeftPointHits.Length; i++)
        {
            // For each "Platform" hit that has a PlatformBehaviour, this calls
            // ToggleTrigger(false).
            if (i < bottomLeftPointHits.Length && bottomLeftPointHits[i].collider.CompareTag("Platform") && bottomLeftPointHits[i].collider.GetComponentInParent<PlatformBehaviour>())
            {
                bottomLeftPointHits[i].collider.GetComponentInParent<PlatformBehaviour>().ToggleTrigger(false);
            }
        }

        for (int i = 0; i < bottomRightPointHits.Length; i++)
        {
            if (i < bottomRightPointHits.Length && bottomRightPointHits[i].collider.CompareTag("Platform") && bottomRightPointHits[i].collider.GetComponent<PlatformBehaviour>())
            {
                bottomRightPointHits[i].collider.GetComponent<PlatformBehaviour>().ToggleTrigger(false);
            }
        }
}

    private Dictionary<int, RaycastHit2D[]> GetBottomPointRays()
    {
        Dictionary<int, RaycastHit2D[]> rays = new Dictionary<int, RaycastHit2D[]>();
        // x1 and x2 are the collider's left and right edges, each moved 0.05 inward.
        var x1 = _boxCollider2D.bounds.center.x - _boxCollider2D.bounds.extents.x + RayToGroundOffsetX;
        var x2 = _boxCollider2D.bounds.center.x + _boxCollider2D.bounds.extents.x - RayToGroundOffsetX;
        var y  = _boxCollider2D.bounds.center.y - (_boxCollider2D.bounds.extents.y + RayToGroundOffsetY);

        var bottomLeftPoint = new Vector2(x1, y);
        var bottomRightPoint = new Vector2(x2, y);

        // RaycastAll returns every collider along the ray, so one probe can report ground and
        // platforms together.
        RaycastHit2D[] bottomLeftPointHits = Physics2D.RaycastAll(bottomLeftPoint, Vector2.down, RayToGroundLength);
        RaycastHit2D[] bottomRightPointHits = Physics2D.RaycastAll(bottomRightPoint, Vector2.down, RayToGroundLength);

        // Callers index the result by these keys: 0 is the left ray and 1 is the right ray.
        rays.Add(0, bottomLeftPointHits);
        rays.Add(1, bottomRightPointHits);

        return rays;
    }
}
