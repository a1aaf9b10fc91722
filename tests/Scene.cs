using System.Linq;
using UnityEngine;
using Voxel.Math;
using Voxel.World;
using Xunit;

// The scene, the singletons and the saved values are static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds scenes as the game's scene would hold them, through the stand-in's player loop.
/// </summary>
static class Scene
{
    /// <summary> Ends the last test's play and forgets what it saved. </summary>
    public static void New()
    {
        PlayerLoop.End();
        PlayerPrefs.DeleteAll();
        UnityWorld.GuideMode = false;
        RenderManager.ComputeLevel = 0;
    }

    public static T Add<T>(string name) where T : Component, new()
    {
        return new GameObject(name).AddComponent<T>();
    }

    public static GameObject Prefab(string name)
    {
        GameObject prefab = new GameObject(name);
        prefab.AddComponent<Actor>();
        prefab.SetActiveRecursively(false);
        return prefab;
    }

    /// <summary>
    /// ChunkManager, a Player at that place, the pool with "pig", "cow" and "cunmin", and
    /// ActorManager with the two animals and the player as update point; one frame loads the chunks.
    /// </summary>
    public static ActorManager World(Vector3 at, int range = 4)
    {
        Add<ChunkManager>("ChunkManager");
        Player player = Add<Player>("Player");
        player.transform.position = at;
        GameObjectManager pool = Add<GameObjectManager>("Pool");
        pool.Prefabs = new[] { Prefab("pig"), Prefab("cow"), Prefab("cunmin") };
        ActorManager manager = Add<ActorManager>("ActorManager");
        manager.Animals = new[] { pool.Prefabs[0], pool.Prefabs[1] };
        manager.Add(player, range);
        PlayerLoop.Frame();
        return manager;
    }

    public static ChunkManager Chunks
    {
        get { return (ChunkManager)Object.FindObjectOfType(typeof(ChunkManager)); }
    }

    public static GameObject[] Children(Component parent)
    {
        return parent.transform.Cast<Transform>().Select(t => t.gameObject).Where(o => o.activeSelf).ToArray();
    }

    /// <summary> True when the position lies in the top solid block of its column. </summary>
    public static bool OnGround(Vector3 position)
    {
        Vector3i cell = position.ToWorldPosition();
        Voxel.World.Chunk chunk = Chunks.Get(cell.ToChunkPos());
        int x = cell.x - chunk.Position.x, z = cell.z - chunk.Position.y;
        return !chunk.None && chunk.GetBlock(x, cell.y, z) != 0 && chunk.GetBlock(x, cell.y + 1, z) == 0;
    }
}
