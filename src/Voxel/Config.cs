namespace Voxel
{
    /// <summary>
    /// The size of a chunk in blocks.
    /// </summary>
    public static class Config
    {
        public const int ChunkX = 16;
        public const int ChunkY = 64;
        public const int ChunkZ = 16;
    }
}
