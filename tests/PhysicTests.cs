/*
 * Checks that SPhysicManager places active "Box" copies of BlockProto over the cells covered by a
 * BlockCollision object's 1 x 2 x 1 collider, moves them with it, and keeps them in a pool when
 * they are no longer needed. Cells gives the expected box centers and ActiveBoxes the active ones,
 * both sorted the same way; BoxCount includes pooled boxes as well as active ones.
 */
using System.Linq;
using UnityEngine;
using Voxel.World.Manager;
using Xunit;

public class PhysicTests
{
    static Vector3[] ActiveBoxes()
    {
        return PlayerLoop.Objects.Where(o => o.name == "Box" && o.activeSelf).Select(o => o.transform.position)
            .OrderBy(p => p.x).ThenBy(p => p.y).ThenBy(p => p.z).ToArray();
    }

    /// <summary> The centers of the cells from floor(min) to floor(max) of a 1 x 2 x 1 box. </summary>
    static Vector3[] Cells(Vector3 at)
    {
        // At (0.3, 1.3, 0.3) the min corner is (-0.2, 0.3, -0.2), so x and z run from -1 to 0 and
        // y from 0 to 2: 2 x 3 x 2 = 12 cells.
        var bounds = new Bounds(at, new Vector3(1, 2, 1));
        return (from x in Enumerable.Range(Mathf.FloorToInt(bounds.min.x), 2)
                from y in Enumerable.Range(Mathf.FloorToInt(bounds.min.y), 3)
                from z in Enumerable.Range(Mathf.FloorToInt(bounds.min.z), 2)
                select new Vector3(x + 0.5f, y + 0.5f, z + 0.5f)).ToArray();
    }

    [Fact]
    public void BoxesFollowARegisteredObjectAndGoBackToThePool()
    {
        Scene.New();
        SPhysicManager physics = Scene.Add<SPhysicManager>("Physics");
        physics.BlockProto = new GameObject("Box");
        physics.BlockProto.SetActiveRecursively(false);
        Collider collider = Scene.Add<Collider>("Body");
        collider.size = new Vector3(1, 2, 1);
        collider.gameObject.AddComponent<BlockCollision>();
        collider.transform.position = new Vector3(0.3f, 1.3f, 0.3f);
        PlayerLoop.Frame();
        PlayerLoop.Frame();

        Assert.Equal(Cells(collider.transform.position), ActiveBoxes());
        Assert.Equal(12, physics.BoxCount);

        // The six new cells are made before the six left ones are pooled; the next move reuses them.
        collider.transform.position = new Vector3(1.3f, 1.3f, 0.3f);
        // Moving by 1 along x shifts min x from -0.2 to 0.8: column x = 1 is new and x = -1 is
        // left, six cells each.
        PlayerLoop.Frame();
        Assert.Equal(Cells(collider.transform.position), ActiveBoxes());
        Assert.Equal(18, physics.BoxCount);
        collider.transform.position = new Vector3(2.3f, 1.3f, 0.3f);
        // This shift again needs six new cells and frees six; the six pooled before are reused, so
        // the count stays 18.
        PlayerLoop.Frame();
        Assert.Equal(Cells(collider.transform.position), ActiveBoxes());
        Assert.Equal(18, physics.BoxCount);

        // Switching the body off pools all its boxes without destroying any.
        collider.gameObject.SetActiveRecursively(false);
        PlayerLoop.Frame();
        Assert.Empty(ActiveBoxes());
        Assert.Equal(18, physics.BoxCount);
    }
}
