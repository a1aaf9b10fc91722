using System;

namespace Voxel.Math
{
    /// <summary>
    /// A position on the ground plane, such as a chunk's origin (x and z in blocks).
    /// </summary>
    public struct Vector2i : IEquatable<Vector2i>
    {
        public int x;
        public int y;

        public static readonly Vector2i Zero = new Vector2i(0, 0);

        public Vector2i(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2i operator +(Vector2i a, Vector2i b)
        {
            return new Vector2i(a.x + b.x, a.y + b.y);
        }

        public bool Equals(Vector2i other)
        {
            return x == other.x && y == other.y;
        }

        public override bool Equals(object obj)
        {
            return obj is Vector2i && Equals((Vector2i)obj);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(x, y);
        }
    }
}
