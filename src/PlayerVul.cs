/*
 * Relays collisions with Dangerous-tagged colliders and every trigger entry to the parent
 * LocalPlayer.
 */
using UnityEngine;

public class PlayerVul : MonoBehaviour {

	private LocalPlayer player;

	// Use this for initialization
	void Start () {
		player = GetComponentInParent<LocalPlayer>();
	}

	void OnCollisionEnter2D(Collision2D col) {
		if (col.collider.tag == "Dangerous") {
			player.CollisionRelay(col);
		}
	}

	void OnTriggerEnter2D(Collider2D col) {
		player.TriggerRelay(col);
	}
}
