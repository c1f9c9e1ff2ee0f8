/*
 * Raises or lowers a plane by where a target sits vertically on the main camera's view, except in
 * FeverDream.
 */
using UnityEngine;

public class PoolCamera : MonoBehaviour {

	public Renderer plane;
	public Transform MainCameraScreenPosTarget;
	public float distCutoff = 400f;
	public float maxY = 6f;

	// Use this for initialization
	void Start () {
		plane.transform.localPosition = Vector3.down*maxY;
	}
	
	// Update is called once per frame
	void Update () {
		
		if(GameSettings.CurrentMode != GameMode.FeverDream) {
			// Maps viewport y into a 0 to 1 range; a target at mid-screen (y 0.5) gives 0.75,
			// putting the plane at 4.875 between 1.5 and maxY 6.
			float offset = (Camera.main.WorldToViewportPoint(MainCameraScreenPosTarget.position).y+1)/2;
			var pos = Mathf.Lerp(1.5f, maxY, offset);
			plane.transform.localPosition = Vector3.zero + Vector3.up*pos;
		}
	}
}
