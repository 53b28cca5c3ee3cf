/*
 * Computes the visible world-space height and width of the main orthographic camera once, on
 * Awake, for other code to read.
 */
using IxveliaGameCore.Scripts;
using UnityEngine;

public class ScreenParams : SingletonNotPersistent<ScreenParams>
{
    public float ScreenWorldHeight { get; private set; }
    public float ScreenWorldWidth { get; private set; }

    private void Awake()
    {
        ScreenWorldHeight = Camera.main.orthographicSize * 2;
        ScreenWorldWidth = ScreenWorldHeight / Screen.height * Screen.width;
    }
}
