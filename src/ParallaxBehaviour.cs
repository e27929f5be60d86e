/*
 * Start disables the component at once, so Update runs only if it is enabled again; each run
 * records the target's x in lastCamPos and the current time in startTime.
 */
using System;
using UnityEngine;

public class ParallaxBehaviour : MonoBehaviour
{
	public Transform Target;
	public float Parallax = 100.0f;
	private float parallaxK;
	private Camera mainCamera;
	private float lastPos;
	private float lastCamPos;
	public float offsetX;
    private DateTime startTime = UnbiasedTime.UtcNow();
	// Use this for initialization
	void Start ()
	{
		enabled = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
		var localPos = transform.localPosition;
        startTime = UnbiasedTime.UtcNow();

		float xDelta = Mathf.Abs(lastCamPos) - Mathf.Abs(Target.transform.position.x);
        lastCamPos = Target.position.x;
        localPos.x -= xDelta * Parallax;
      
		

    }
}
