/*
 * An integer block position with unit steps along each axis, component-wise addition, an explicit
 * conversion to Vector3, and value equality, so it can key dictionaries and hash sets.
 */
using System;

namespace Voxel.Math
{
    /// <summary>
    /// A block position. The fields stay x, y, z in this order, since it is passed to the native
    /// library as it is.
    /// </summary>
    public struct Vector3i : IEquatable<Vector3i>
    {
        public int x;
        public int y;
        public int z;

        public static readonly Vector3i Zero = new Vector3i(0, 0, 0);
        /// <summary>
        /// Up is +y, Forward is +z and Right is +x, as in Unity's own axes.
        /// </summary>
        public static readonly Vector3i Up = new Vector3i(0, 1, 0);
        public static readonly Vector3i Down = new Vector3i(0, -1, 0);
        public static readonly Vector3i Forward = new Vector3i(0, 0, 1);
        public static readonly Vector3i Back = new Vector3i(0, 0, -1);
        public static readonly Vector3i Left = new Vector3i(-1, 0, 0);
        public static readonly Vector3i Right = new Vector3i(1, 0, 0);

        public Vector3i(int x, int y, int z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3i operator +(Vector3i a, Vector3i b)
        {
            return new Vector3i(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        /// <summary>
        /// The conversion is exact while each coordinate fits in float's 24-bit mantissa; 16777217,
        /// for example, becomes 16777216.
        /// </summary>
        public static explicit operator UnityEngine.Vector3(Vector3i v)
        {
            return new UnityEngine.Vector3(v.x, v.y, v.z);
        }

        public bool Equals(Vector3i other)
        {
            return x == other.x && y == other.y && z == other.z;
        }

        public override bool Equals(object obj)
        {
            return obj is Vector3i && Equals((Vector3i)obj);
        }

        public override int GetHashCode()
        {
            // Matches Equals; HashCode.Combine is seeded per process, so hash values differ
            // between runs and must not be stored.
            return HashCode.Combine(x, y, z);
        }
    }
}
