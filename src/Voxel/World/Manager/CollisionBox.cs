/*
 * Pairs a collider GameObject with the block position it covers and a tick; it is held by value,
 * so changes must be written back.
 */
using UnityEngine;

using Voxel.Math;
namespace Voxel.World.Manager
{
    public struct CollisionBox
    {
        public readonly GameObject Box;

        public Vector3i Position;

        public int Tick;

        public CollisionBox(GameObject box, int tick, Vector3i position)
        {
            Box = box;
            Tick = tick;
            Position = position;
        }

    }
}
