/*
 * Reports each frame's change in this object's x to onCameraTranslate and sums it in fullDelta.
 * The delta is old minus new, so from 0 a first frame at x = 5 reports -5.
 */
using UnityEngine;

public class ParallaxCamera : MonoBehaviour
{
    public delegate void ParallaxCameraDelegate(float deltaMovement);

    public float fullDelta = 0;
    public ParallaxCameraDelegate onCameraTranslate;

    private float delta = .0f;
    private float oldPosition;

    void Start()
    {
        oldPosition = 0;
    }

    void Update()
    {
        if (transform.position.x != oldPosition)
        {
            delta = oldPosition - transform.position.x;
            fullDelta += delta;
            if (onCameraTranslate != null)
                onCameraTranslate(delta);
            oldPosition = transform.position.x;
        }
    }
}
