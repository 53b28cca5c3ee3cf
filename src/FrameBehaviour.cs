/*
 * Builds a rectangular frame around the current map from four outer strips and four inner border
 * strips, sizing each by local scale and placing each by world position. Every size and position
 * comes from MapManager's current map edge points and FramesManager's two scale values. Pieces
 * must be resized before they are placed, because border positions depend on the corner strips'
 * rendered bounds, which change with scale; SetUp, SetUpExceptRight and SetUpRight all keep that
 * order. The frame can be built in two stages, all sides but the right first and the right side
 * later, with OnFrameExceptRightSetUp raised between them.
 */
using System;
using UnityEngine;

public class FrameBehaviour : MonoBehaviour
{
    public GameObject TopCorner;
    public GameObject BottomCorner;
    public GameObject LeftCorner;
    public GameObject RightCorner;
    public GameObject TopBorder;
    public GameObject BottomBorder;
    public GameObject LeftBorder;
    public GameObject RightBorder;
    /// <summary>
    /// Raised at the end of SetUpExceptRight, after the left, top and bottom pieces are sized and
    /// placed; it starts as an empty delegate, so Invoke needs no null check.
    /// </summary>
    public Action OnFrameExceptRightSetUp = () => { };

    public void SetUp()
    {
        ResizeFrame();
        SetUpFrame();
    }

    public void SetUpExceptRight()
    {
        ResizeExceptRightFrame();
        SetUpExceptRightFrame();
        OnFrameExceptRightSetUp.Invoke();
    }

    public void SetUpRight()
    {
        ResizeRightFrame();
        SetUpRightFrame();
    }

    /// <summary>
    /// Resizes every piece for the current map, then moves this object half a screen width right of
    /// the map's left point and half a screen height below its top point, keeping its z. Piece
    /// positions are not recomputed here.
    /// </summary>
    public void ChangePosOnNextMap()
    {
        ResizeFrame();

        var pointX = MapManager.Instance.GetCurrentMap().LeftWidthPointMap.position;
        var pointY = MapManager.Instance.GetCurrentMap().TopHeightPointMap.position;

        transform.position = new Vector3(pointX.x + ScreenParams.Instance.ScreenWorldWidth / 2f,
            pointY.y - ScreenParams.Instance.ScreenWorldHeight / 2f,
            transform.position.z);
    }

    /// <summary>
    /// Reads the world width from the renderer bounds, so the result includes the scale set by
    /// ResizeCorner; any Side value without a case gives 0.
    /// </summary>
    public float GetSizeXSpriteCorner(Side side)
    {
        var size = 0f;
        switch (side)
        {
            case Side.Top:
                size = TopCorner.GetComponent<SpriteRenderer>().bounds.size.x;
                break;
            case Side.Bottom:
                size = BottomCorner.GetComponent<SpriteRenderer>().bounds.size.x;
                break;
            case Side.Left:
                size = LeftCorner.GetComponent<SpriteRenderer>().bounds.size.x;
                break;
            case Side.Right:
                size = RightCorner.GetComponent<SpriteRenderer>().bounds.size.x;
                break;
        }

        return size;
    }

    /// <summary>
    /// Same as GetSizeXSpriteCorner, but returns the world height.
    /// </summary>
    public float GetSizeYSpriteCorner(Side side)
    {
        var size = 0f;
        switch (side)
        {
            case Side.Top:
                size = TopCorner.GetComponent<SpriteRenderer>().bounds.size.y;
                break;
            case Side.Bottom:
                size = BottomCorner.GetComponent<SpriteRenderer>().bounds.size.y;
                break;
            case Side.Left:
                size = LeftCorner.GetComponent<SpriteRenderer>().bounds.size.y;
                break;
            case Side.Right:
                size = RightCorner.GetComponent<SpriteRenderer>().bounds.size.y;
                break;
        }

        return size;
    }

    /// <summary>
    /// Places all eight pieces without resizing them, so their sizes must already match the current
    /// map.
    /// </summary>
    public void SetUpFrame()
    {
        SetCornerPosition(TopCorner, Side.Top);
        SetCornerPosition(BottomCorner, Side.Bottom);
        SetCornerPosition(LeftCorner, Side.Left);
        SetCornerPosition(RightCorner, Side.Right);

        SetBorderPosition(TopBorder, Side.Top);
        SetBorderPosition(BottomBorder, Side.Bottom);
        SetBorderPosition(LeftBorder, Side.Left);
        SetBorderPosition(RightBorder, Side.Right);
    }

    private void SetUpExceptRightFrame()
    {
        SetCornerPosition(TopCorner, Side.Top);
        SetCornerPosition(BottomCorner, Side.Bottom);
        SetCornerPosition(LeftCorner, Side.Left);

        SetBorderPosition(TopBorder, Side.Top);
        SetBorderPosition(BottomBorder, Side.Bottom);
        SetBorderPosition(LeftBorder, Side.Left);
    }

    private void SetUpRightFrame()
    {
        SetCornerPosition(RightCorner, Side.Right);
        SetBorderPosition(RightBorder, Side.Right);
    }

    /// <summary>
    /// Top and bottom pieces stretch along x, and left and right pieces stretch along y.
    /// </summary>
    private void ResizeFrame()
    {
        ResizeCorner(TopCorner, true);
        ResizeCorner(BottomCorner, true);
        ResizeCorner(LeftCorner, false);
        ResizeCorner(RightCorner, false);

        ResizeBorder(TopBorder, true);
        ResizeBorder(BottomBorder, true);
        ResizeBorder(LeftBorder, false);
        ResizeBorder(RightBorder, false);
    }

    private void ResizeExceptRightFrame()
    {
        ResizeCorner(TopCorner, true);
        ResizeCorner(BottomCorner, true);
        ResizeCorner(LeftCorner, false);

        ResizeBorder(TopBorder, true);
        ResizeBorder(BottomBorder, true);
        ResizeBorder(LeftBorder, false);
    }

    private void ResizeRightFrame()
    {
        ResizeCorner(RightCorner, false);
        ResizeBorder(RightBorder, false);
    }

    private void SetCornerPosition(GameObject spriteGo, Side side)
    {
        var spriteRenderer = spriteGo.GetComponent<SpriteRenderer>();
        var pos = GetFramePosHandleWithBounds(spriteRenderer, side);
        spriteGo.transform.position = pos;
    }

    /// <summary>
    /// Corner strips run the full edge: the scale along the edge is map length over the sprite's
    /// unscaled size, plus half the frame thickness and twice the border thickness. The cross-axis
    /// scale is the frame thickness. Example: map width 10, sprite 1 wide, FrameWidthScale 0.4 and
    /// BorderWidthScale 0.2 give an x scale of 10 + 0.2 + 0.4 = 10.6 and a y scale of 0.4.
    /// </summary>
    private void ResizeCorner(GameObject spriteGo, bool isHorizontal)
    {
        var spriteRenderer = spriteGo.GetComponent<SpriteRenderer>();
        var vecScale = Vector3.one;
        var mapBehaviour = MapManager.Instance.GetCurrentMap();


        if (isHorizontal)
        {
            var size = spriteRenderer.sprite.bounds.size.x;
            vecScale.x = mapBehaviour.GetWidth() / size + FramesManager.Instance.FrameWidthScale / 2 +
                         FramesManager.Instance.BorderWidthScale * 2;
            vecScale.y = FramesManager.Instance.FrameWidthScale;
        }
        else
        {
            var size = spriteRenderer.sprite.bounds.size.y;
            vecScale.y = mapBehaviour.GetHeight() / size + FramesManager.Instance.FrameWidthScale / 2 +
                         FramesManager.Instance.BorderWidthScale * 2;
            vecScale.x = FramesManager.Instance.FrameWidthScale;
        }

        spriteGo.transform.localScale = vecScale;
    }


    private void SetBorderPosition(GameObject spriteGo, Side side)
    {
        var spriteRenderer = spriteGo.GetComponent<SpriteRenderer>();
        var pos = GetBorderPosHandleWithBounds(spriteRenderer, side);
        spriteGo.transform.position = pos;
    }

    /// <summary>
    /// Borders are shorter than the edge: map length over sprite size, minus the frame thickness
    /// and half the border thickness. The cross-axis scale is the border thickness. With the
    /// numbers used for ResizeCorner, the x scale is 10 - 0.4 - 0.1 = 9.5 and the y scale is 0.2.
    /// </summary>
    private void ResizeBorder(GameObject spriteGo, bool isHorizontal)
    {
        var spriteRenderer = spriteGo.GetComponent<SpriteRenderer>();
        var mapBehaviour = MapManager.Instance.GetCurrentMap();
        var vecScale = Vector3.one;
        if (isHorizontal)
        {
            var size = spriteRenderer.sprite.bounds.size.x;
            vecScale.x = mapBehaviour.GetWidth() / size - FramesManager.Instance.FrameWidthScale -
                         FramesManager.Instance.BorderWidthScale / 2;
            vecScale.y = FramesManager.Instance.BorderWidthScale;
        }
        else
        {
            var size = spriteRenderer.sprite.bounds.size.y;
            vecScale.y = mapBehaviour.GetHeight() / size - FramesManager.Instance.FrameWidthScale -
                         FramesManager.Instance.BorderWidthScale / 2;
            vecScale.x = FramesManager.Instance.BorderWidthScale;
        }

        spriteGo.transform.localScale = vecScale;
    }

    /// <summary>
    /// Centers each outer strip on the midpoint of its map edge: top and bottom at the horizontal
    /// middle of the map, left and right at its vertical middle.
    /// </summary>
    private Vector2 GetFramePosHandleWithBounds(SpriteRenderer spriteRenderer, Side side)
    {
        var pos = Vector2.zero;
        var mapBehaviour = MapManager.Instance.GetCurrentMap();
        var left = (Vector2)mapBehaviour.LeftWidthPointMap.position;
        var right = (Vector2)mapBehaviour.RightWidthPointMap.position;
        var bottom = (Vector2)mapBehaviour.BottomHeightPointMap.position;
        var top = (Vector2)mapBehaviour.TopHeightPointMap.position;

        switch (side)
        {
            case Side.Top:
                pos = new Vector2(left.x + mapBehaviour.GetWidth() / 2, top.y);
                break;
            case Side.Bottom:
                pos = new Vector2(left.x + mapBehaviour.GetWidth() / 2, bottom.y);
                break;
            case Side.Left:
                pos = new Vector2(left.x, bottom.y + mapBehaviour.GetHeight() / 2);
                break;
            case Side.Right:
                pos = new Vector2(right.x, bottom.y + mapBehaviour.GetHeight() / 2);
                break;
        }

        return pos;
    }

    /// <summary>
    /// Uses the same edge midpoints but pulls each border inward by half the matching corner
    /// strip's thickness plus half the border's own thickness, so it touches the strip's inner
    /// edge. Example: top at y = 5, corner 0.4 high and border 0.2 high give y = 5 - 0.2 - 0.1 =
    /// 4.7. Both bounds are read live, so the pieces must already be resized.
    /// </summary>
    private Vector2 GetBorderPosHandleWithBounds(SpriteRenderer spriteRenderer, Side side)
    {
        var pos = Vector2.zero;
        var mapBehaviour = MapManager.Instance.GetCurrentMap();
        var left = (Vector2)mapBehaviour.LeftWidthPointMap.position;
        var right = (Vector2)mapBehaviour.RightWidthPointMap.position;
        var bottom = (Vector2)mapBehaviour.BottomHeightPointMap.position;
        var top = (Vector2)mapBehaviour.TopHeightPointMap.position;

        switch (side)
        {
            case Side.Top:
                pos = new Vector2(
                    left.x + mapBehaviour.GetWidth() / 2,
                    top.y - GetSizeYSpriteCorner(Side.Top) / 2 - spriteRenderer.bounds.size.y / 2
                );
                break;
            case Side.Bottom:
                pos = new Vector2(
                    left.x + mapBehaviour.GetWidth() / 2,
                    bottom.y + GetSizeYSpriteCorner(Side.Bottom) / 2 + spriteRenderer.bounds.size.y / 2
                );
                break;
            case Side.Left:
                pos = new Vector2(
                    left.x + GetSizeXSpriteCorner(Side.Left) / 2 + spriteRenderer.bounds.size.x / 2,
                    bottom.y + mapBehaviour.GetHeight() / 2
                );
                break;
            case Side.Right:
                pos = new Vector2(
                    right.x - GetSizeXSpriteCorner(Side.Right) / 2 - spriteRenderer.bounds.size.x / 2,
                    bottom.y + mapBehaviour.GetHeight() / 2
                );
                break;
        }

        return pos;
    }
}
