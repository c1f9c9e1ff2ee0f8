/*
 * Forwards 2D collisions and trigger entries on this child object to the parent LocalPlayer,
 * skipping any whose collider is tagged Dangerous.
 */
using UnityEngine;


public class PlayerLandCol : MonoBehaviour {

	private LocalPlayer player;

	// Use this for initialization
	void Start () {
		player = GetComponentInParent<LocalPlayer>();
	}

	void OnCollisionEnter2D(Collision2D col) {
		if (col.collider.tag != "Dangerous") {
			player.CollisionRelay(col);
		}
	}

	void OnTriggerEnter2D(Collider2D col) {
		if (col.tag != "Dangerous") {
			player.TriggerRelay(col);
		}
	}
}
