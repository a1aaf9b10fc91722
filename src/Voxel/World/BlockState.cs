using System;

namespace Voxel.World
{
    /// <summary>
    /// Flags of a block's state, tested with GameUtils.HasFlag.
    /// </summary>
    [Flags]
    public enum BlockState
    {
        None = 0,
    }
}
