/*
 * Keeps a smoothed speed estimate in unitsPerSecond. It samples in FixedUpdate while the player is
 * not surfaced and in Update while it is, so one loop measures at a time.
 */
using UnityEngine;

public class PlayerSpeedHelper : MonoBehaviour {
	
	public LocalPlayer player;
	public float unitsPerSecond;

	private Vector3 prevPos;
	public float softnessFactor = 5f;
	
	void Start() {
		prevPos = transform.position;
	}

	void FixedUpdate () {

		if (player.isSurfaced) return;

		float curSpeed = (prevPos - transform.position).magnitude / Time.fixedDeltaTime;

		UpdateAvarageSpeed(curSpeed, Time.deltaTime);

		prevPos = transform.position;
	}

	void Update () {

		if (!player.isSurfaced) return;

		float curSpeed = (prevPos - transform.position).magnitude / Time.deltaTime;

		UpdateAvarageSpeed(curSpeed, Time.deltaTime);

		prevPos = transform.position;
	}

	void UpdateAvarageSpeed(float speed, float deltaTime) {
		// The Lerp factor is softnessFactor times deltaTime, so with 5 and 0.02 s the average
		// closes 10% of the gap per sample.
		unitsPerSecond = Mathf.Lerp(unitsPerSecond, speed, softnessFactor * deltaTime);
	}
}
