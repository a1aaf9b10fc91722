using System.Collections.Generic;
using System.Threading.Tasks;
using Voxel;

/// <summary>
/// Loads chunk blocks off the main thread. The terrain is flat: every block below Ground is solid,
/// the rest is air.
/// </summary>
public class Dll
{
    public static readonly Dll Instance = new Dll();
    private const int Ground = 32;
    private readonly List<Task> _loading = new List<Task>();

    public void Load(Voxel.World.Chunk chunk)
    {
        _loading.Add(Task.Run(() =>
        {
            for (int y = 0; y < Ground; y++)
                for (int z = 0; z < Config.ChunkZ; z++)
                    for (int x = 0; x < Config.ChunkX; x++)
                        chunk.SetBlock(x, y, z, 1);
            chunk.Ready = true;
        }));
    }

    /// <summary>
    /// Blocks until every load handed in so far is done.
    /// </summary>
    public void WaitLoadingFinish()
    {
        Task.WaitAll(_loading.ToArray());
        _loading.Clear();
    }
}
