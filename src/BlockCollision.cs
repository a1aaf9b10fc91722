using UnityEngine;
using Voxel.World.Manager;

/// <summary>
/// Puts its object under the scene's SPhysicManager, which keeps block boxes around its Collider.
/// </summary>
public class BlockCollision : MonoBehaviour
{
    public Collider Collider
    {
        get { return GetComponent<Collider>(); }
    }

    void Start()
    {
        ((SPhysicManager)FindObjectOfType(typeof(SPhysicManager))).AddActor(this);
    }
}
