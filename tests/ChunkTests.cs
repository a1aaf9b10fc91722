/*
 * Checks that ChunkManager keeps a square of chunks indexed around the player, fills them with
 * terrain, and shows, hides or drops them as the player moves or is removed. Around builds the
 * expected key set from InitCircleLoopOrder(4) offsets shifted to a chunk origin, and Walk moves
 * the player along x and runs two frames. Index values are weak references whose targets are the
 * chunk components.
 */
using System.Linq;
using UnityEngine;
using Voxel;
using Voxel.Math;
using Voxel.World;
using Xunit;

public class ChunkTests
{
    static Vector2i[] Around(Vector2i center)
    {
        // Step 4 gives a 7 x 7 grid of offsets 16 apart, from -48 to 48, so 49 keys around the
        // center.
        return GameUtils.InitCircleLoopOrder(4).Select(offset => offset + center).ToArray();
    }

    static void Walk(Player player, float dx)
    {
        player.transform.position = player.transform.position + new Vector3(dx, 0, 0);
        PlayerLoop.Frame();
        PlayerLoop.Frame();
    }

    [Fact]
    public void ChunksAroundAnActorLoadShowAndUnloadAsItWalks()
    {
        Scene.New();
        Scene.World(new Vector3(8, 40, 8));
        ChunkManager chunks = Scene.Chunks;
        Player player = (Player)Object.FindObjectOfType(typeof(Player));

        Assert.Equal(Around(Vector2i.Zero).OrderBy(p => p.x).ThenBy(p => p.y), chunks.Index.Keys.OrderBy(p => p.x).ThenBy(p => p.y));
        Voxel.World.Chunk data = chunks.Get(new Vector2i(-48, 48));
        Assert.True(data.Ready);
        // The bottom block is solid and the top layer empty; (160, 0) lies outside the loaded
        // area, so its lookup is None.
        Assert.NotEqual(0, data.GetBlock(3, 0, 3));
        Assert.Equal(0, data.GetBlock(3, Config.ChunkY - 1, 3));
        Assert.True(chunks.Get(new Vector2i(160, 0)).None);

        // The locked origin chunk and the (-48, 0) chunk are held so their objects can be checked
        // after the walks.
        Chunk locked = (Chunk)chunks.Index[Vector2i.Zero].Target;
        locked.Lock = true;
        Chunk dropped = (Chunk)chunks.Index[new Vector2i(-48, 0)].Target;
        // Two walks of 16 take the player from x = 8 to 40, into chunk 32, so the expected area
        // spans -16 to 80 along x: -48 falls out of it and the origin stays in it.
        Walk(player, 16);
        Walk(player, 16);

        Assert.Equal(Around(new Vector2i(32, 0)).OrderBy(p => p.x).ThenBy(p => p.y), chunks.Index.Keys.OrderBy(p => p.x).ThenBy(p => p.y));
        Assert.All(chunks.Index.Values, weak => Assert.True(((Chunk)weak.Target).Data.Ready));
        Assert.DoesNotContain(dropped.gameObject, PlayerLoop.Objects);
        // The locked origin chunk is still indexed, but its object is not shown.
        Assert.False(locked.gameObject.activeSelf);
        Assert.True(((Chunk)chunks.Index[new Vector2i(48, 0)].Target).gameObject.activeSelf);
        // Loaded by the last walk, so shown by the next refresh only.
        Assert.False(((Chunk)chunks.Index[new Vector2i(80, 0)].Target).gameObject.activeSelf);
    }

    [Fact]
    public void GuideModeRefreshesOnlyOnce()
    {
        Scene.New();
        UnityWorld.GuideMode = true;
        Scene.World(new Vector3(8, 40, 8));
        // One walk of 48 takes the player to x = 56, in chunk 48, yet the index still holds the 49
        // chunks around the origin and not (96, 0) from the new area.
        Walk((Player)Object.FindObjectOfType(typeof(Player)), 48);

        Assert.Equal(49, Scene.Chunks.Index.Count);
        Assert.False(Scene.Chunks.Index.ContainsKey(new Vector2i(96, 0)));
    }

    [Fact]
    public void ARemovedActorsChunksAreDroppedOnTheNextRefresh()
    {
        Scene.New();
        ActorManager manager = Scene.World(new Vector3(8, 40, 8));
        // With its only update point removed and the area refreshed, the index is empty after one
        // frame.
        manager.Remove((Player)Object.FindObjectOfType(typeof(Player)));
        manager.UpdateArea();
        PlayerLoop.Frame();

        Assert.Empty(Scene.Chunks.Index);
    }
}
