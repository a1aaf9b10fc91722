namespace Voxel.World.Manager
{
    /// <summary>
    /// Marks the world's managers.
    /// </summary>
    public interface IManager
    {
    }
}
