using UnityEngine;

/// <summary>
/// A tutorial flag that stands over its Parent, offset above it, wherever the parent goes.
/// </summary>
public class BeaconFlagBehaviour : MonoBehaviour
{
    public GameObject Parent;
    public Vector3 offset;

    void LateUpdate()
    {
        if (Parent != null)
            transform.position = Parent.transform.position + offset;
    }
}
