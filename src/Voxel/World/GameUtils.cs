using System;
using System.Collections.Generic;
using Voxel.Math;
using Vector3 = UnityEngine.Vector3;

namespace Voxel.World
{

    /// <summary>
    /// Contain utility function to get block position based on
    /// other entity position (e.g. get block position from 
    /// structure position).
    /// </summary>
    public static class GameUtils
    {
        #region Use by Procedural Map

        /// <summary>
        /// Cache keyed by (maxStep, skip). It is never cleared, and callers get the same list
        /// instance, so changing a returned list changes later results.
        /// </summary>
        private static Dictionary<Vector2i, List<Vector2i>> _loopCache = new Dictionary<Vector2i, List<Vector2i>>();
        private static float sqrt2 = UnityEngine.Mathf.Sqrt(2);

        /// <summary>
        /// Use by procedural map
        /// http://unity3d.com/learn/tutorials/projects/procedural-map/introduction?playlist=21861
        /// </summary>
        /// <param name="position">a world position</param>
        public static Vector3i ToWorldPosition(this Vector3 position)
        {
            // Floor maps a point to the block that contains it, also below zero: -0.3 gives -1 and
            // 1.9 gives 1.
            return new Vector3i(UnityEngine.Mathf.FloorToInt(position.x), UnityEngine.Mathf.FloorToInt(position.y), UnityEngine.Mathf.FloorToInt(position.z));
        }

        /// <summary>
        /// Convert object position to world position &
        /// Use by Procedural Map
        /// http://unity3d.com/learn/tutorials/projects/procedural-map/chunk?playlist=21861
        /// Determining the Region Source
        /// </summary>
        public static Vector3i ObjectToWorld(Vector3 position)
        {
            // Rounds to the nearest integer instead of flooring, so 1.6 gives 2 here but 1 in
            // ToWorldPosition.
            return new Vector3i(UnityEngine.Mathf.RoundToInt(position.x), UnityEngine.Mathf.RoundToInt(position.y), UnityEngine.Mathf.RoundToInt(position.z));
        }

        
        public static Vector2i ToChunkPos(this Vector3i pos)
        {
            // C# % keeps the sign of the dividend, so adding the size and taking % again gives a
            // remainder in [0, size). With size 16, x = -1 gives -16 and x = 17 gives 16.
            return new Vector2i(
                pos.x - ((Config.ChunkX + (pos.x % Config.ChunkX)) % Config.ChunkX),
                pos.z - ((Config.ChunkZ + (pos.z % Config.ChunkZ)) % Config.ChunkZ)
                ); 

        }

        #endregion
                
        /// <summary>
        /// Convert block position to a unity vector3
        /// The reason for the `add operator with new
        /// Vector3(0.5f, 0.5f, 0.5f)` because when
        /// using ray cast, the position of the block
        /// that ray cast to is at the left back of a block
        /// if the ray is shoot to the center of the block
        /// </summary>
        public static Vector3 ToBlockCenter(Vector3i position)
        {
            return (Vector3)position + new Vector3(0.5f, 0.5f, 0.5f);
        }

        /// <summary>
        /// Same as above, but accept a Unity's Vector3
        /// </summary>
        public static Vector3 ToBlockCenter(this Vector3 position)
        {
            // Flooring first means any point inside a block gives that block's center: 2.9 gives
            // 2.5.
            return ToBlockCenter(new Vector3i(UnityEngine.Mathf.FloorToInt(position.x), UnityEngine.Mathf.FloorToInt(position.y), UnityEngine.Mathf.FloorToInt(position.z)));
        }

        /// <summary>
        /// Convert block position to unity's bounds structure
        /// </summary>
        public static UnityEngine.Bounds PositionToBounds(Vector3i position)
        {
            // A unit box centered on the block, so its min corner equals the block coordinates.
            return new UnityEngine.Bounds(ToBlockCenter(position), new Vector3(1, 1, 1));

        }

        /// <summary>
        /// As above, but as an extension method
        /// </summary>
        public static UnityEngine.Bounds ToBounds(this Vector3i position)
        {
            return new UnityEngine.Bounds(ToBlockCenter(position), new Vector3(1, 1, 1));
        }

        /// <summary>
        /// Juste an implementation of the broadcast algorithm
        /// </summary>
        /// <param name="center">center place for breadth first search</param>
        /// <param name="b">bounds to contrain the algorithm</param>
        /// <param name="action">a callback to invoke at each step</param>
        [Obsolete("obsolete")]
        public static void Broadcast(Vector3i center, UnityEngine.Bounds b, Func<Vector3i, int,bool> action)
        {
            // Visits cells layer by layer: st holds the current layer, pst the next one, and step
            // is the layer index, with 0 for center.
            HashSet<Vector3i> closedSet = new HashSet<Vector3i>();

            // Only the six face neighbours, so step counts face moves and not diagonals.
            Vector3i[] dirs = new Vector3i[] { Vector3i.Up, Vector3i.Down, Vector3i.Back, Vector3i.Forward, Vector3i.Left, Vector3i.Right };
            int step = 0;
            Stack<Vector3i> st = new Stack<Vector3i>();
            Stack<Vector3i> pst = new Stack<Vector3i>();


            st.Push(center);

            while (true)
            {

                if (st.Count == 0)
                {
                    // Step is raised before the finish check, so it ends one past the last layer
                    // visited.
                    step++;

                    // finish
                    if (pst.Count == 0)
                        break;
                    
                    while (pst.Count != 0)
                        st.Push(pst.Pop());
                }

                Vector3i v = st.Pop();

                // A cell can be pushed to pst more than once in the same layer, and this drops the
                // duplicates.
                if (closedSet.Contains(v))
                    continue;

                closedSet.Add(v);

                // Returning false keeps the cell marked visited but does not expand from it.
                if (!action.Invoke(v,step))
                    continue;
                for (int k = 0; k < dirs.Length; k++)
                {
                    Vector3i dir = dirs[k];
                    Vector3i tp = v + dir;

                    if (closedSet.Contains(tp) || !b.Contains((Vector3)tp))
                        continue;
                    
                    pst.Push(tp);
                }


            }

        }

        /// <summary>
        /// calculate loop order based on chunk position, 
        /// implementation based on Dijistra's algorithm
        /// </summary>
        public static List<Vector2i> InitCircleLoopOrder(int maxStep)
        {
            // The default spacing is one chunk width, so the offsets land on chunk origins.
            return InitCircleLoopOrder(maxStep, Config.ChunkX);
        }
        /// <summary>
        /// Returns offsets from (0,0) in multiples of skip, in breadth-first order from the center.
        /// maxStep &lt;= 0 gives an empty list, because the center needs a value above zero.
        /// </summary>
        public static List<Vector2i> InitCircleLoopOrder(int maxStep, int skip)
        {
            if (_loopCache.ContainsKey(new Vector2i(maxStep, skip)))
                return _loopCache[new Vector2i(maxStep, skip)];
            
            HashSet<Vector2i> closeSet = new HashSet<Vector2i>();
            List<Vector2i> rs = new List<Vector2i>();
            
            // if step >= 8 then load optimize order, else ignore to save loading time
            if (maxStep >= 8)
            {
                // A plain FIFO queue, so each cell keeps the value of its first visit. For offset
                // (a,b) in skip units that is maxStep - (max-min) - 1.414*min. With maxStep 8 the
                // area reaches 7 steps straight out and 5 diagonally, which gives a rough circle.
                Queue<Node> nodes = new Queue<Node>();
                nodes.Enqueue(new Node { value = maxStep, xy = Vector2i.Zero});
                while (nodes.Count > 0)
                {
                    Node cur = nodes.Dequeue();
                    if (!closeSet.Contains(cur.xy) && cur.value > 0)
                    {
                        // add child node to queue, first loop trough 4 side then trough 
                        // 4 connected side
                        // because of (weight(cx-1) = weight(cx+1) = weight(cx - 16) = weight(cx+16))
                        // and (weight(cx-1,cz-1) = weight(cx+1,cz-1) = weight(cx-1,cz+1) = weight(cx+1, cz+1))
                        // so order in two step: 4 side then 4 diagonal side
                        nodes.Enqueue(new Node { value = cur.value - 1, xy = cur.xy + new Vector2i(-skip, 0) });
                        nodes.Enqueue(new Node { value = cur.value - 1, xy = cur.xy + new Vector2i(skip, 0) });
                        nodes.Enqueue(new Node { value = cur.value - 1, xy = cur.xy + new Vector2i(0, -skip) });
                        nodes.Enqueue(new Node { value = cur.value - 1, xy = cur.xy + new Vector2i(0, skip) });

                        nodes.Enqueue(new Node { value = cur.value - sqrt2, xy = cur.xy + new Vector2i(skip, skip) });
                        nodes.Enqueue(new Node { value = cur.value - sqrt2, xy = cur.xy + new Vector2i(skip, -skip) });
                        nodes.Enqueue(new Node { value = cur.value - sqrt2, xy = cur.xy + new Vector2i(-skip, skip) });
                        nodes.Enqueue(new Node { value = cur.value - sqrt2, xy = cur.xy + new Vector2i(-skip, -skip) });

                        // hashthis so it doesn't add this node anymore
                        closeSet.Add(cur.xy);

                        // add this node to list
                        rs.Add(cur.xy);
                   }
                }
            }
            else
            {
                // the same just different child order
                Queue<Node> nodes = new Queue<Node>();
                // Diagonals cost 1 here, so the area is a square of Chebyshev radius maxStep-1.
                // maxStep 3 gives 5x5 = 25 offsets.
                nodes.Enqueue(new Node { value = maxStep, xy = Vector2i.Zero});
                while (nodes.Count > 0)
                {
                    Node cur = nodes.Dequeue();
                    if (!closeSet.Contains(cur.xy) && cur.value > 0)
                    {
                        nodes.Enqueue(new Node { value = cur.value - 1, xy = cur.xy + new Vector2i(-skip, 0) });
                        nodes.Enqueue(new Node { value = cur.value - 1, xy = cur.xy + new Vector2i(skip, 0) });
                        nodes.Enqueue(new Node { value = cur.value - 1, xy = cur.xy + new Vector2i(0, -skip) });
                        nodes.Enqueue(new Node { value = cur.value - 1, xy = cur.xy + new Vector2i(0, skip) });
                        nodes.Enqueue(new Node { value = cur.value - 1, xy = cur.xy + new Vector2i(skip, skip) });
                        nodes.Enqueue(new Node { value = cur.value - 1, xy = cur.xy + new Vector2i(skip, -skip) });
                        nodes.Enqueue(new Node { value = cur.value - 1, xy = cur.xy + new Vector2i(-skip, skip) });
                        nodes.Enqueue(new Node { value = cur.value - 1, xy = cur.xy + new Vector2i(-skip, -skip) });
                        closeSet.Add(cur.xy);
                        rs.Add(cur.xy);
                    }
                }
            }
            // Stored even when empty, so an empty result is also returned from the cache.
            _loopCache[new Vector2i(maxStep,skip)] = rs;
            return rs;
        }

        struct Node
        {
            public Vector2i xy;
            /// <summary>
            /// Remaining budget. A cell is listed only while it is above zero.
            /// </summary>
            public float value;
        }

        #region SP Flag

        /// <summary>
        /// Use by procedural map
        /// </summary>
        public static bool HasFlag(this BlockState op, BlockState checkflag)
        {
            // True only when every bit of checkflag is set in op. A checkflag of zero is always
            // true.
            return (op & checkflag) == checkflag;
        }

        #endregion
    }
}
