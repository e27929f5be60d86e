/*
 * Makes the linked Rigidbody2D follow this transform: in each physics step where the transform has
 * moved since the previous one, the body is moved there with MovePosition.
 */
using UnityEngine;

public class HangerGhost : MonoBehaviour {

    private Transform _transform;
    private Vector3 position;

    public Rigidbody2D Rigidbody2D;
    
    void OnEnable()
    {
        _transform = transform;
        position = transform.position;
    }

    void FixedUpdate()
    {
        if (_transform.position != position)
        {
            Rigidbody2D.MovePosition(_transform.position);
            position = _transform.position;
        }
    }
}
