using UnityEngine;

/// <summary>
/// A chunk's object. Active means that an update point still wants it; Lock keeps the object
/// hidden.
/// </summary>
public class Chunk : MonoBehaviour
{
    public Voxel.World.Chunk Data;
    public bool Active;
    public bool Lock;
}
