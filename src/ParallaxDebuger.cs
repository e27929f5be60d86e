/*
 * Logs this object's name and its distance to camera every frame.
 */
using UnityEngine;

public class ParallaxDebuger : MonoBehaviour
{
	public Transform camera;
	
	void Update ()
	{
		Debug.Log(gameObject.name + " " + Vector3.Distance(transform.position, camera.position));
	}
}
