/// <summary>
/// Booster kinds; Life adds lives, the other three run on timers.
/// </summary>
public enum BoosterType
{
    Magnet,
    Double,
    GodMode,
    Life
}
