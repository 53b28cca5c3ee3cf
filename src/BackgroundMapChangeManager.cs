/*
 * Snaps two background sprites to the edges of the maps tracked by MapManager, using each sprite's
 * world bounds so that its edge lines up with a map's edge point. StickToMap places the bottom
 * sprite against the previous map and the top sprite against the current map. The two size getters
 * report world sizes from the renderers cached in Awake.
 */
using UnityEngine;

public class BackgroundMapChangeManager : SingletonNotPersistent<BackgroundMapChangeManager>
{
    public GameObject BackgroundBottomGo;
    public GameObject BackgroundTopGo;

    private SpriteRenderer _spriteRendererTopBackground;
    private SpriteRenderer _spriteRendererBottomBackground;

    private void Awake()
    {
        _spriteRendererTopBackground = BackgroundTopGo.GetComponent<SpriteRenderer>();
        _spriteRendererBottomBackground = BackgroundBottomGo.GetComponent<SpriteRenderer>();
    }

    public void StickToMap()
    {
        ChangePos(BackgroundBottomGo, SideAnchor.BottomRight);
        ChangePos(BackgroundTopGo, SideAnchor.TopLeft, true);
    }

    public Vector2 GetWorldSpriteSizeBackgroundMapChangeTop()
    {
        return _spriteRendererTopBackground.bounds.size;
    }

    public Vector2 GetWorldSpriteSizeBackgroundMapChangeBottom()
    {
        return _spriteRendererBottomBackground.bounds.size;
    }

    /// <summary>
    /// Half sizes shift the sprite's center so that its edge, not its center, meets the map point.
    /// Example: map left at x = -5 and a sprite 4 wide gives posX = -3, so the sprite spans -5 to
    /// -1. TopLeft puts the sprite above the top point, and BottomRight puts it below the bottom
    /// point.
    /// </summary>
    private void ChangePos(GameObject gObject, SideAnchor sideAnchor, bool isNextMap = false)
    {
        var pos = Vector2.zero;
        var posX = 0f;
        var posY = 0f;
        var spriteRenderer = gObject.GetComponent<SpriteRenderer>();
        var sizeY = spriteRenderer.bounds.size.y / 2;
        var sizeX = spriteRenderer.bounds.size.x / 2;

        var prevMap = MapManager.Instance.GetPrevMap();
        var currentMap = MapManager.Instance.GetCurrentMap();

        MapBehaviour mapBehaviour;
        if (isNextMap)
            mapBehaviour = currentMap;
        else
            mapBehaviour = prevMap;

        switch (sideAnchor)
        {
            case SideAnchor.TopLeft:
                posX = mapBehaviour.LeftWidthPointMap.position.x + sizeX;
                posY = mapBehaviour.TopHeightPointMap.position.y + sizeY;
                break;
            case SideAnchor.BottomRight:
                posX = mapBehaviour.RightWidthPointMap.position.x - sizeX;
                posY = mapBehaviour.BottomHeightPointMap.position.y - sizeY;
                break;
        }

        pos = new Vector2(posX, posY);
        gObject.transform.position = pos;
    }

    private enum SideAnchor
    {
        TopLeft,
        BottomRight
    }
}
