public static class SceneHandler
{
    /// <summary>
    /// Each style pack has its own level scene.
    /// </summary>
    public static string HandleVolumeScene()
    {
        switch (Config.SelectedGameStylesPack.PackType)
        {
            case GameStylesPack.GameStylePack.GameStylesPack2:
                return "Volume2";
            default:
                return "Volume1";
        }
    }
}
