/// <summary>
/// Names the four sides: top, bottom, left and right.
/// </summary>
public enum Side
{
    Top,
    Bottom,
    Left,
    Right
}
