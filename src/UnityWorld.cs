/// <summary>
/// The world's modes.
/// </summary>
public class UnityWorld
{
    /// <summary> In guide mode, the chunks around an actor are loaded once only. </summary>
    public static bool GuideMode;
}
