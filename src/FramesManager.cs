using UnityEngine;

/// <summary>
/// Holds the frame's thickness settings and sets the frame up around the current map.
/// </summary>
public class FramesManager : SingletonNotPersistent<FramesManager>
{
    public float FrameWidthScale;
    public float BorderWidthScale;
    public FrameBehaviour Frame;

    /// <summary>
    /// The right side is known only once the map's closing section is laid out.
    /// </summary>
    public void SetUpFrame(bool rightKnown)
    {
        if (rightKnown)
            Frame.SetUp();
        else
            Frame.SetUpExceptRight();
    }
}
