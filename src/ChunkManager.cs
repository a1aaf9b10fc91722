using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Voxel.Math;

/// <summary>
/// Holds the chunk objects by origin. After CheckRemove is set, the next Update drops every chunk
/// that is not Active.
/// </summary>
public class ChunkManager : MonoBehaviour
{
    public Dictionary<Vector2i, WeakReference> Index = new Dictionary<Vector2i, WeakReference>();
    public bool CheckRemove;

    /// <summary>
    /// The data of the chunk at that origin, or a chunk whose None is true.
    /// </summary>
    public Voxel.World.Chunk Get(Vector2i pos)
    {
        WeakReference weak;
        if (Index.TryGetValue(pos, out weak))
            return ((Chunk)weak.Target).Data;
        return new Voxel.World.Chunk(pos) { None = true };
    }

    /// <summary>
    /// Makes a hidden chunk object at that origin and hands its data to Dll to load.
    /// </summary>
    public void Add(Vector2i pos)
    {
        GameObject go = new GameObject("Chunk");
        go.SetActiveRecursively(false);
        Chunk chunk = go.AddComponent<Chunk>();
        chunk.Active = true;
        chunk.Data = new Voxel.World.Chunk(pos);
        Index[pos] = new WeakReference(chunk);
        Dll.Instance.Load(chunk.Data);
    }

    void Update()
    {
        if (!CheckRemove)
            return;
        foreach (var pair in Index.Where(p => !((Chunk)p.Value.Target).Active).ToList())
        {
            Destroy(((Chunk)pair.Value.Target).gameObject);
            Index.Remove(pair.Key);
        }
        CheckRemove = false;
    }
}
