/*
 * Keeps pooled block-sized collider boxes around registered BlockCollision actors, using a native
 * "mc" library to decide where boxes go. A coroutine runs once per physics step. It sends the
 * world bounds of each live, active actor to the native side and then asks, for each tracked box,
 * whether its position is still reported. Next it creates boxes for every position the native side
 * hands back, and returns unreported boxes to a deactivated pool. PhysicBoxStart is called first
 * in each pass, before any bounds are added.
 */
using UnityEngine;
using System.Collections;
using Voxel.Math;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Vector3 = UnityEngine.Vector3;
using System;

namespace Voxel.World.Manager
{
    public class SPhysicManager : MonoBehaviour, IManager
    {
    	/// <summary>
    	/// Tick given to kept and new boxes; nothing here counts it down, and only Tick &lt;= 0
    	/// releases a box.
    	/// </summary>
    	private const int T = 20;
    	public GameObject BlockProto;
    	private GameObject _blockCollsions;
    	public int BoxCount;
    	private readonly List<CollisionBox> _collisions = new List<CollisionBox>();


        /// <summary>
        /// Weak references let actors be destroyed without unregistering; dead entries are pruned
        /// at the start of each pass.
        /// </summary>
        private List<WeakReference> PhysicObjects = new List<WeakReference>();

    	public void AddActor(BlockCollision obj)
    	{
    		PhysicObjects.Add(new WeakReference(obj));
    	}

        // pool
        private Queue<GameObject> _boxs = new Queue<GameObject>();  

        /// <summary>
        /// Reuses a pooled box if one is queued, otherwise instantiates BlockProto, placing it at
        /// the block center (block + 0.5 on each axis) with full tick T.
        /// </summary>
        public void New(Vector3i block)
        {
            GameObject b;
            // if exist in pool, active it and move it to new position
            if (_boxs.Count != 0) // pool is not empty
            {
                b = _boxs.Dequeue();
                b.transform.position = GameUtils.ToBlockCenter(block);
                
                // active it
                b.SetActiveRecursively(true);
            }
            else // create new one if there isn't any availble in pool
            {
                b = Instantiate(BlockProto, GameUtils.ToBlockCenter(block), Quaternion.identity) as GameObject;
            }
            
            // add it into list queue
            _collisions.Add(new CollisionBox(b, T, block));
        }

        // add a gameObject into pool, deactive it
        private void Del(GameObject valueBox)
        {
            // Only deactivates and queues the box; the matching entry leaves _collisions through
            // the RemoveAll that follows.
            valueBox.SetActiveRecursively(false);
            _boxs.Enqueue(valueBox);
        }


		#region NativeMethods

		private static class NativeMethods
		{
			[DllImport("mc")]
			internal static extern void PhysicBoxStart();
			[DllImport("mc")]
			internal static extern void AddCheckBounds(Vector3 from, Vector3 to);
			[DllImport("mc")]
			internal static extern bool GetBox(ref Vector3i box);
			[DllImport("mc")]
			internal static extern bool HaveBox(Vector3i box);
			
		}

		#endregion
		
        private IEnumerator UpdateBox()
        {
            while (true)
            {
                // remove dead objs
                PhysicObjects.RemoveAll(reference => !reference.IsAlive);

                NativeMethods.PhysicBoxStart();

                for (int i = 0; i < PhysicObjects.Count; i++)
                {
                    var reference = PhysicObjects[i];
                    var obj = reference.Target as BlockCollision;
                    // Skips collected or inactive actors, so only active colliders contribute
                    // bounds to this pass.
                    if (obj == null || !obj.gameObject.active)
                        continue;
                    
                    Vector3 min = obj.Collider.bounds.min;
                    Vector3 max = obj.Collider.bounds.max;
                    NativeMethods.AddCheckBounds(min, max);

                }

                for (int i = 0; i < _collisions.Count; i++)
                {
                    var value = _collisions[i];
                    // Runs before GetBox, so boxes created later in this pass keep tick T and are
                    // not released yet.
                    value.Tick = NativeMethods.HaveBox(value.Position) ? T : 0 ;
                    _collisions[i] = value;
                }

                Vector3i box = Vector3i.Zero;

                // GetBox fills box through ref and returns false once none remain; each returned
                // position gets a box via New.
                while (NativeMethods.GetBox(ref box))
                {
                    New(box);
                }


                for (int i = 0; i < _collisions.Count; i++)
                {
                    var sbox = _collisions[i];
                    if (sbox.Tick <= 0)
                        Del(sbox.Box);
                }


                // Removal happens after the Del loop, so that loop's indices never shift while it
                // runs.
                _collisions.RemoveAll(collision => collision.Tick <= 0);

                // Counts active plus pooled boxes, the number of box instances this manager holds.
                BoxCount = _collisions.Count + _boxs.Count;

                yield return new WaitForFixedUpdate();

            }
        }

        void Start()
        {
			StartCoroutine(UpdateBox());
        }

	}
}
