/*
 * Rotates the object each frame by the per-axis rates, in degrees per second.
 */
using UnityEngine;

public class MyRotation : MonoBehaviour 
{
	public float xRotation = 0.0f;
	public float yRotation = 0.0f;
	public float zRotation = 0.0f;
	
	void Update () 
	{
		transform.Rotate (new Vector3 (xRotation * Time.deltaTime, yRotation * Time.deltaTime, zRotation * Time.deltaTime));
	}
}
