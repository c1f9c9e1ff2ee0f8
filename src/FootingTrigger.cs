/*
 * Calls LooseFooting while a Player-tagged collider stays inside this trigger.
 */
using UnityEngine;

public class FootingTrigger : MonoBehaviour {

	void Start() {
		collider.isTrigger = true;
	}

	void OnTriggerStay(Collider col) {
		if (col.gameObject.tag == "Player") {
			Game.player.LooseFooting();
		}
	}
}
