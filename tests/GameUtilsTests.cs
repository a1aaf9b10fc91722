/*
 * Checks GameUtils helpers and small types: block and chunk conversions for negative coordinates,
 * the offset lists from InitCircleLoopOrder, Broadcast's layered flood, BlockState.HasFlag and
 * WeightedRandomizer's draws.
 */
using System.Collections.Generic;
using UnityEngine;
using Voxel.Math;
using Voxel.World;
using Xunit;

public class GameUtilsTests
{
    [Fact]
    public void ConvertsPositionsBelowZeroToTheirBlockAndChunk()
    {
        // Conversions floor rather than truncate: -0.3 gives block -1, and z = -17 gives chunk -32
        // because -17 / 16 floors to -2.
        Assert.Equal(new Vector3i(-1, 1, 0), new Vector3(-0.3f, 1.9f, 0f).ToWorldPosition());
        Assert.Equal(new Vector2i(-16, -32), new Vector3i(-1, 0, -17).ToChunkPos());
        // A block center is the floored cell plus 0.5: -0.2 becomes -0.5 and 2.9 becomes 2.5.
        Assert.Equal(new Vector3(-0.5f, 2.5f, 0.5f), new Vector3(-0.2f, 2.9f, 0f).ToBlockCenter());
    }

    [Fact]
    public void CircleLoopOrderIsASquareUnderStepEightAndARoughCircleFromIt()
    {
        // Step 3 yields 5 x 5 chunk offsets 16 apart, with the center first and (32, -32) as a
        // corner.
        List<Vector2i> square = GameUtils.InitCircleLoopOrder(3);
        Assert.Equal(25, square.Count);
        Assert.Equal(Vector2i.Zero, square[0]);
        Assert.Contains(new Vector2i(32, -32), square);

        // With 1 as the second argument the offsets are single cells; 177 is the count of integer
        // offsets with x² + y² up to 53 (none have 54 to 57): (7, 0) at 49 and (-5, 5) at 50 are
        // in, while (8, 0) at 64 and (-6, 6) at 72 are out.
        List<Vector2i> circle = GameUtils.InitCircleLoopOrder(8, 1);
        Assert.Equal(177, circle.Count);
        Assert.Contains(new Vector2i(7, 0), circle);
        Assert.DoesNotContain(new Vector2i(8, 0), circle);
        Assert.Contains(new Vector2i(-5, 5), circle);
        Assert.DoesNotContain(new Vector2i(-6, 6), circle);
    }

    [Fact]
    public void BroadcastVisitsEachCellInsideItsBoundsOnceByLayer()
    {
        var steps = new Dictionary<Vector3i, int>();
        // Center 1 and size 2 give min 0 and max 2; Contains counts the faces, so 27 cells fit, 9
        // per y layer, and the two lowest layers make the 18.
        var bounds = new Bounds(new Vector3(1, 1, 1), new Vector3(2, 2, 2));
#pragma warning disable CS0618
        // CS0618 is the obsolete-member warning, switched off only around this Broadcast call.
        GameUtils.Broadcast(Vector3i.Zero, bounds, (cell, step) =>
        {
            steps.Add(cell, step);
            return cell.y == 0;
        });
#pragma warning restore CS0618
        // Only cells on y = 0 expand, so the layer above them is reached but not passed.
        Assert.Equal(18, steps.Count);
        Assert.All(steps.Keys, cell => Assert.True(bounds.Contains((Vector3)cell)));
        // The step is the walk length from the start: (2, 0, 2) is 4 steps across the floor, and
        // (2, 1, 2) is one more, above it.
        Assert.Equal(4, steps[new Vector3i(2, 0, 2)]);
        Assert.Equal(5, steps[new Vector3i(2, 1, 2)]);
    }

    [Fact]
    public void HasFlagNeedsEveryBitOfTheCheckedFlag()
    {
        Assert.True(((BlockState)3).HasFlag((BlockState)1));
        // State 1 lacks bit 2 of flag 3, so the check fails; BlockState.None is held by state 2.
        Assert.False(((BlockState)1).HasFlag((BlockState)3));
        Assert.True(((BlockState)2).HasFlag(BlockState.None));
    }

    [Fact]
    public void WeightedRandomizerNeverPicksAZeroWeight()
    {
        var randomizer = WeightedRandomizer.From(new List<KeyValuePair<string, int>>
        {
            new KeyValuePair<string, int>("one", 1),
            new KeyValuePair<string, int>("zero", 0),
            new KeyValuePair<string, int>("three", 3),
        });
        var picked = new HashSet<string>();
        // With weights 1 and 3, the chance that 200 draws never pick "one" is (3/4)^200, small
        // enough that both nonzero keys appear.
        for (int i = 0; i < 200; i++)
            picked.Add(randomizer.TakeOne());
        Assert.Equal(new HashSet<string> { "one", "three" }, picked);

        var lone = WeightedRandomizer.From(new List<KeyValuePair<string, int>>
        {
            new KeyValuePair<string, int>("zero", 0),
            new KeyValuePair<string, int>("two", 2),
        });
        for (int i = 0; i < 50; i++)
            Assert.Equal("two", lone.TakeOne());
    }
}
