/*
 * A Unity component whose empty Start method runs no code.
 */
using UnityEngine;

public class CheckTime : MonoBehaviour
{
	public void Start()
	{
	}
}
