/*
 * Exercises ActorManager's spawning of animals and villagers. Each test clears the shared state
 * with Scene.New, builds a world with the player at Start through Scene.World, calls ActorManager
 * directly, then checks the manager's active children, whether they sit on the top solid block of
 * their column, and its Actors, TempActors and Infos lists. The save test runs Scene.World a
 * second time after PlayerLoop.End without Scene.New, so the values saved in the first run are
 * still there.
 */
using System.Linq;
using UnityEngine;
using Voxel.Math;
using Voxel.World;
using Xunit;

public class AnimalTests
{
    /// <summary>
    /// Start lies in chunk (0, 0), since chunks are 16 blocks wide and 8 floors to 0; the spawn
    /// targets below are measured from it.
    /// </summary>
    static readonly Vector3 Start = new Vector3(8, 40, 8);

    [Fact]
    public void CreateAnimalsPutsFourOnTheChunksFortyBlocksOutUntilNineAreThere()
    {
        Scene.New();
        ActorManager manager = Scene.World(Start);
        // The villager loaded here is also an active child of the manager, so the counts below
        // leave out objects named "cunmin".
        manager.LoadNpcs(new Vector2(0, 0), 1000);
        manager.CreateAnimals(Start);

        var animals = Scene.Children(manager).Where(o => o.name != "cunmin").ToArray();
        Assert.Equal(4, animals.Length);
        Assert.All(animals, a => Assert.True(Scene.OnGround(a.transform.position)));
        // Forty blocks along each axis from x = z = 8: 8 + 40 = 48 lies in chunk 48, and 8 - 40 =
        // -32 lies in chunk -32.
        var targets = new[] { new Vector2i(48, 0), new Vector2i(-32, 0), new Vector2i(0, 48), new Vector2i(0, -32) };
        // Both sides are sorted by x, then y, so the order in which the four animals were made
        // does not matter.
        Assert.Equal(targets.OrderBy(p => p.x).ThenBy(p => p.y),
            animals.Select(a => a.transform.position.ToWorldPosition().ToChunkPos()).OrderBy(p => p.x).ThenBy(p => p.y));

        // Eight animals and a villager still let four more in; twelve stop it.
        manager.CreateAnimals(Start);
        manager.CreateAnimals(Start);
        manager.CreateAnimals(Start);
        // Of the three calls, the first two add four animals each and the last adds none, leaving
        // 12.
        Assert.Equal(12, Scene.Children(manager).Count(o => o.name != "cunmin"));
    }

    [Fact]
    public void CreateAnimalStandsOnTheTopOfTheScannedColumn()
    {
        Scene.New();
        ActorManager manager = Scene.World(Start);
        // Uneven ground: the column at (x, z) is x + z + 1 blocks high.
        var chunk = new Voxel.World.Chunk(Vector2i.Zero) { Ready = true };
        for (int x = 0; x < 16; x++)
            for (int z = 0; z < 16; z++)
                for (int y = 0; y <= x + z; y++)
                    chunk.SetBlock(x, y, z, 1);
        manager.CreateAnimal(chunk);

        Vector3i cell = Scene.Children(manager).Single().transform.position.ToWorldPosition();
        // For the column at (3, 5) the loop fills y = 0 to 8, so its top block is at y = 8 = 3 +
        // 5; with the chunk at the origin, world x and z equal local x and z.
        Assert.Equal(cell.x + cell.z, cell.y);
    }

    [Fact]
    public void ARandomAnimalIsMadeOncePerChunkAndNotUnderLoad()
    {
        Scene.New();
        ActorManager manager = Scene.World(Start);
        ChunkManager chunks = Scene.Chunks;
        manager.AnimalRate = -1;

        // At ComputeLevel 3 the call makes nothing; at 0 it spawns, and a second call on the same
        // chunk adds no second animal.
        RenderManager.ComputeLevel = 3;
        manager.CreateRandomAnimal(chunks, chunks.Get(Vector2i.Zero));
        Assert.Empty(Scene.Children(manager));

        RenderManager.ComputeLevel = 0;
        manager.CreateRandomAnimal(chunks, chunks.Get(Vector2i.Zero));
        manager.CreateRandomAnimal(chunks, chunks.Get(Vector2i.Zero));
        Assert.True(Scene.OnGround(Scene.Children(manager).Single().transform.position));
        // The random animal is kept in TempActors, one entry so far, while Infos stays empty to
        // the end of the test.
        Assert.Single(manager.TempActors);

        // With false, the call for chunk (16, 0) leaves slot 1 of TempActors present but null;
        // LoadAnimal within 20 of (24, 8), a point in that chunk, then fills it on the ground and
        // reports one load.
        manager.CreateRandomAnimal(chunks, chunks.Get(new Vector2i(16, 0)), false);
        Assert.Null(manager.TempActors[1]);
        Assert.Equal(1, manager.LoadAnimal(new Vector2(24, 8), 20));
        Assert.True(Scene.OnGround(manager.TempActors[1].transform.position));
        Assert.Empty(manager.Infos);
    }

    [Fact]
    public void SavedAnimalsComeBackInTheNextRun()
    {
        Scene.New();
        ActorManager manager = Scene.World(Start);
        manager.AddPrefab(new Vector3(20.2f, 32, 3.7f), "cow");
        manager.AddPrefab(new Vector3(-10, 32, 5), "pig");
        // The entry added with true counts toward AnimalCount and the saved ActorCount but is not
        // added to Infos.
        manager.AddPrefab(new Vector3(2, 32, 2), "pig", true);
        Assert.Equal(2, manager.Infos.Count);
        // AddPrefab snaps to block centers: (20.2, 32, 3.7) becomes (20.5, 32.5, 3.5).
        Assert.Equal(new Vector3(20.5f, 32.5f, 3.5f), manager.Actors[0].transform.position);
        Assert.Equal(3, manager.AnimalCount);
        Assert.Equal(3, Pref.GetInt("ActorCount", 0));

        PlayerLoop.End();
        // The saved count comes back and Actors gets one empty slot per saved entry, but the entry
        // added with true is not restored.
        manager = Scene.World(Start);
        Assert.Equal(3, manager.AnimalCount);
        Assert.Equal(new[] { null, (Actor)null }, manager.Actors);
        Assert.Empty(manager.TempInfos);

        // LoadAnimal returns how many it loaded in this call: the cow at (20.5, 3.5) is about 3.5
        // from (20, 0), within 5. The pig at (-9.5, 5.5) is about 11 from the origin, within 30.
        // The cow, already loaded, is not counted again, so the repeat returns 0.
        Assert.Equal(1, manager.LoadAnimal(new Vector2(20, 0), 5));
        Assert.Equal(1, manager.LoadAnimal(new Vector2(0, 0), 30));
        Assert.Equal(0, manager.LoadAnimal(new Vector2(0, 0), 30));
        Assert.Equal("cow", manager.Actors[0].gameObject.name);
        Assert.Equal(new Vector3(-9.5f, 32.5f, 5.5f), manager.Actors[1].transform.position);
    }

    [Fact]
    public void VillagersSpawnInTheirSlotsAndAreReactivatedNearThePlayer()
    {
        Scene.New();
        ActorManager manager = Scene.World(Start);
        // The slot lies in chunk (-16, 0); after loading, the villager's cell must equal npcPos[0]
        // and stay within x -16 to -1.
        manager.npcPos[0] = new Vector2(-10, 5);
        manager.LoadNpcs(new Vector2(-5, 5), 10);

        GameObject villager = Scene.Children(manager).Single();
        Assert.Equal("cunmin", villager.name);
        Assert.True(Scene.OnGround(villager.transform.position));
        Vector3i cell = villager.transform.position.ToWorldPosition();
        Assert.Equal(new Vector2(cell.x, cell.z), manager.npcPos[0]);
        Assert.InRange(cell.x, -16, -1);

        // Once switched off, the villager stays off through a frame of 1.5 and is active again
        // after a further frame of 1.
        villager.SetActiveRecursively(false);
        PlayerLoop.Frame(1.5f);
        Assert.False(villager.activeSelf);
        PlayerLoop.Frame(1);
        Assert.True(villager.activeSelf);

        ((Player)Object.FindObjectOfType(typeof(Player))).Level = 2;
        manager.LoadNpcs(new Vector2(0, 0), 60);
        Assert.Equal(3, Scene.Children(manager).Length);
    }
}
