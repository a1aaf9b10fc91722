/// <summary>
/// The renderer's side that the game reads (the renderer itself is not here).
/// </summary>
public class RenderManager
{
    /// <summary> The renderer's load; from 3 on, no random animals are made. </summary>
    public static int ComputeLevel;
}
