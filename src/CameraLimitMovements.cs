/*
 * Clamps a camera position's height so the screen stays between the current map's bottom and top
 * points; with no map the position is returned unchanged.
 */
using UnityEngine;

/// <summary>
/// Keeps the camera's view inside the height of the current map.
/// </summary>
public class CameraLimitMovements : MonoBehaviour
{
    public Vector3 Check(Vector3 position)
    {
        MapBehaviour map = SingletonNotPersistent<MapManager>.Instance.GetCurrentMap();
        if (map == null)
            return position;

        float halfHeight = SingletonNotPersistent<ScreenParams>.Instance.ScreenWorldHeight / 2f;
        float bottom = map.BottomHeightPointMap.position.y + halfHeight;
        float top = map.TopHeightPointMap.position.y - halfHeight;
        // A map shorter than the screen makes top fall below bottom, so the camera centres on the
        // map: bottom 5, top 3 gives 4.
        position.y = top < bottom ? (top + bottom) / 2f : Mathf.Clamp(position.y, bottom, top);
        return position;
    }
}
