using System;
using UnityEngine;
using Voxel.Math;
using Voxel.World;

/// <summary>
/// Something that stands in the world. ChunkChanged is raised from Update when it walks into
/// another chunk.
/// </summary>
public class Actor : MonoBehaviour
{
    /// <summary>
    /// What is recorded of an actor; Pref stores it as XML.
    /// </summary>
    public class ActorInfo
    {
        public int Type;
        public int Id;
        public Vector3 Position;
        public Quaternion Rotation;
    }

    public ActorInfo Info;
    public event Action ChunkChanged;
    private Vector2i _chunk;

    /// <summary> The origin of the chunk that the actor stands in. </summary>
    public Vector2i CurrentChunk
    {
        get { return transform.position.ToWorldPosition().ToChunkPos(); }
    }

    /// <summary>
    /// Puts the actor at the center of its record's block, turned as recorded.
    /// </summary>
    public void Init()
    {
        transform.position = Info.Position.ToBlockCenter();
        transform.rotation = Info.Rotation;
    }

    void Start()
    {
        _chunk = CurrentChunk;
    }

    void Update()
    {
        if (CurrentChunk.Equals(_chunk))
            return;
        _chunk = CurrentChunk;
        if (ChunkChanged != null)
            ChunkChanged();
    }
}
