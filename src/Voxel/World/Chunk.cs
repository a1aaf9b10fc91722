using Voxel.Math;

namespace Voxel.World
{
    /// <summary>
    /// A chunk's blocks. Ready turns true once Dll has loaded them. None marks what
    /// ChunkManager.Get gives for a position that it does not hold.
    /// </summary>
    public class Chunk
    {
        /// <summary> The chunk's origin in blocks. </summary>
        public Vector2i Position;
        public volatile bool Ready;
        public bool None;
        private readonly byte[] _blocks = new byte[Config.ChunkX * Config.ChunkY * Config.ChunkZ];

        public Chunk(Vector2i position)
        {
            Position = position;
        }

        /// <summary> The block id at chunk-local coordinates, 0 is air. </summary>
        public byte GetBlock(int x, int y, int z)
        {
            return _blocks[(y * Config.ChunkZ + z) * Config.ChunkX + x];
        }

        public void SetBlock(int x, int y, int z, byte block)
        {
            _blocks[(y * Config.ChunkZ + z) * Config.ChunkX + x] = block;
        }
    }
}
