/*
 * Stretches a floor collider across the current map while the god-mode booster is active and shows
 * a line sprite along it. When GodMode activates, the map's GodModeBoxCollider2d is sized and
 * placed, and then the sprite is scaled and positioned. Deactivation, or disabling this component,
 * hides the collider and fades the sprite out.
 */
using DG.Tweening;
using UnityEngine;

public class MapObjectHandleBooster : MonoBehaviour
{
    public SpriteRenderer GodModeLineSr;

    private Vector2 _lastPointDefPos;
    private BoxCollider2D _groundBoxCollider2d;

    /// <summary>
    /// Sprite width in world units captured in Awake, before any rescale. It is the divisor for the
    /// stretch factor.
    /// </summary>
    private float _defaultGodModeSpriteBoundsX;

    private void OnEnable()
    {
        Singleton<BoosterManager>.Instance.OnBoosterActivated += BoosterActivated;      
        Singleton<BoosterManager>.Instance.OnBoosterDeactivated += BoosterDeactivated;
    }

    private void OnDisable()
    {
        if (Singleton<BoosterManager>.Instance != null)
        {
            Singleton<BoosterManager>.Instance.OnBoosterActivated -= BoosterActivated;
            Singleton<BoosterManager>.Instance.OnBoosterDeactivated -= BoosterDeactivated;
        }

        DefaultEdgeCollider();
    }

    private void Awake()
    {
        _defaultGodModeSpriteBoundsX = GodModeLineSr.bounds.size.x;
        // A zero-duration fade hides the line from the start.
        GodModeLineSr.DOFade(0, 0);
    }

    private void OnDestroy()
    {
        GodModeLineSr.DOKill();
    }

    private void BoosterActivated(Booster booster)
    {
        if (booster.Type == BoosterType.GodMode)
        {
            ExpandEdgeCollider();
        }
    }

    private void BoosterDeactivated(Booster booster)
    {
        if (booster.Type == BoosterType.GodMode)
        {
            DefaultEdgeCollider();
        }
    }

    /// <summary>
    /// The floor spans from the first non-null map object's x to Corners[1].x of the last map
    /// object, with its centre at the midpoint: from 10 to 50 gives size 40 and centre 30.
    /// </summary>
    private void ExpandEdgeCollider()
    {
        MapBehaviour currentMap = MapManager.Instance.GetCurrentMap();

        _groundBoxCollider2d = currentMap.GodModeBoxCollider2d;

        MapObjectBehaviour firstAvailablePos = GetFirstAvailableMapObject(currentMap);

        var firstPointOfEdgeCollider = firstAvailablePos.transform.position.x;
        var lastPointOfEdgeCollider = currentMap.MapObjects[currentMap.MapObjects.Count - 1].Corners[1].position.x;

        float newSize = lastPointOfEdgeCollider - firstPointOfEdgeCollider;
        float startCenterPointPos = firstPointOfEdgeCollider + newSize / 2;

        // Takes the object's y, adds the absolute y of its edge collider's first point, and lowers
        // the result by half the box height as it stands before the resize below. For y −2, point
        // y −3 and height 1, this gives −2 + 3 − 0.5 = 0.5.
        float yPos = firstAvailablePos.transform.position.y + Mathf.Abs(firstAvailablePos.EdgeCollider2D.points[0].y) - _groundBoxCollider2d.size.y / 2;

        _groundBoxCollider2d.transform.position = new Vector2(startCenterPointPos, yPos);
        _groundBoxCollider2d.size = new Vector2(newSize, 1);

        _groundBoxCollider2d.gameObject.SetActive(true);

        // Resizing has to come first, because placement uses the sprite's extents after scaling.
        ResizeGodModeSprite();
        PlaceGodModeSprite();
    }

    private void DefaultEdgeCollider()
    {
        if (_groundBoxCollider2d != null)
        {
            _groundBoxCollider2d.gameObject.SetActive(false);
            GodModeLineSr.DOKill();
            GodModeLineSr.DOFade(0, 0.3f);
        }
    }

    private void ResizeGodModeSprite()
    {
        GodModeLineSr.DOKill();
        GodModeLineSr.DOFade(1,0.3f);

        // The stretch factor is box width over the width captured in Awake, so 40 / 4 gives 10.
        // This yields the box width only if the x scale was 1 in Awake.
        GodModeLineSr.transform.localScale = new Vector2(_groundBoxCollider2d.size.x / _defaultGodModeSpriteBoundsX, GodModeLineSr.transform.localScale.y);
    }

    private void PlaceGodModeSprite()
    {        
        var backgroundCollPos = _groundBoxCollider2d.transform.position;

        // The sprite is placed so its left edge lines up with the box's left edge.
        var leftPointOfBoxCollider = backgroundCollPos.x - _groundBoxCollider2d.bounds.extents.x;

        var pos = new Vector3(leftPointOfBoxCollider + GodModeLineSr.bounds.extents.x, _groundBoxCollider2d.transform.position.y, _groundBoxCollider2d.transform.position.z);

        GodModeLineSr.transform.position = pos;
    }

    /// <summary>
    /// A destroyed entry compares equal to null in Unity and is skipped. If no entry is usable, an
    /// error is logged and null is returned.
    /// </summary>
    private MapObjectBehaviour GetFirstAvailableMapObject(MapBehaviour mapBehaviour)
    {
        for (int i = 0; i < mapBehaviour.MapObjects.Count; i++)
        {
            if (mapBehaviour.MapObjects[i] != null)
            {
                return mapBehaviour.MapObjects[i];
            }
        }

        Debug.LogError("There is no available Map Objects!");

        return null;
    }
}
