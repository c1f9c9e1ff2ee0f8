/*
 * Maps t from 0 to 1 onto this camera's orthographic size, between minSize and maxSize.
 */
using UnityEngine;

public class BackgroundCamera : MonoBehaviour {
    public float minSize;
    public float maxSize;

	public void SetSizeValue (float t) {
	    // Mathf.Lerp clamps t, so a t of 1.5 still gives maxSize.
	    camera.orthographicSize =  Mathf.Lerp(minSize, maxSize, t);
	}
}
