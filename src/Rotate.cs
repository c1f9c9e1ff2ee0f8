/*
 * Spins the transform by per-axis degrees-per-second speeds. By default it turns every frame
 * scaled by deltaTime; with customDelta, a coroutine turns it in steps every customUpdateRatio
 * seconds.
 */
using System.Collections;
using UnityEngine;

public class Rotate : MonoBehaviour {
	public float xSpeed;
	public float ySpeed;
	public float zSpeed;
	public bool customDelta;
	public float customUpdateRatio = 0.042f;

	/// <summary>
	/// Started on each enable; OnDespawned stops it so a reused object does not run two loops at
	/// once.
	/// </summary>
	void OnEnable() {
		if(customDelta) {
			StartCoroutine(CustomUpdate());
		}
	}

	void OnDespawned() {
		StopAllCoroutines();
	}

	IEnumerator CustomUpdate() {
		while(true) {
			transform.Rotate(xSpeed*customUpdateRatio, ySpeed*customUpdateRatio, zSpeed*customUpdateRatio);
			yield return new WaitForSeconds(customUpdateRatio);
		}
	}
    // Update is called once per frame
    void Update () {
		if(customDelta) return;
        transform.Rotate(Time.deltaTime * xSpeed,
         Time.deltaTime * ySpeed,
          Time.deltaTime * zSpeed);
	}
}
