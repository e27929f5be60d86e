using UnityEngine;

/// <summary>
/// Keeps this object at its target's position plus offset, as the camera follows the dog.
/// Disabled, it stays where it is.
/// </summary>
public class FollowBehaviour : MonoBehaviour
{
    public Transform target;
    public Vector3 offset;

    void LateUpdate()
    {
        if (target != null)
            transform.position = target.position + offset;
    }
}
