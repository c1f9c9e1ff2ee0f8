/*
 * Plays a footstep on the first idle AudioSource of the matching foot object. It uses the settings
 * volume scaled by volumeMod and a random pitch from 0.9 to 1.1, and several sources per foot let
 * steps overlap. Nothing plays while that foot object is missing or inactive.
 */
using UnityEngine;

public class FootstepHandler : MonoBehaviour {
	public GameObject rightFootGO;
	public GameObject leftFootGO;

	private AudioSource[] rightFoot;
	private AudioSource[] leftFoot;
	public float volumeMod = 0.75f;

	void Start() {
		rightFoot = rightFootGO.GetComponents<AudioSource>();
		leftFoot = leftFootGO.GetComponents<AudioSource>();
	}

	public void LeftFoot() {
		if (!leftFootGO || !leftFootGO.activeSelf) {
			return;
		}

		foreach (AudioSource aSrc in leftFoot) {
			if (!aSrc.isPlaying) {
				aSrc.volume = Settings.Volume * volumeMod;
				aSrc.pitch = UnityEngine.Random.Range(0.9f, 1.1f);
				aSrc.Play();
				break;
			}
		}
	}

	public void RightFoot() {
		if (!rightFootGO || !rightFootGO.activeSelf) {
			return;
		}

		foreach (AudioSource aSrc in rightFoot) {
			if (!aSrc.isPlaying && aSrc.gameObject.activeSelf && aSrc) {
				aSrc.volume = Settings.Volume * volumeMod;
				aSrc.pitch = UnityEngine.Random.Range(0.9f, 1.1f);
				aSrc.Play();
				break;
			}
		}
	}
}
