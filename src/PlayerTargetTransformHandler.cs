/*
 * Steers a model's rotation and a camera look-at point toward chosen target transforms. Setters
 * pick the targets, and Update eases MoveTransform's local rotation and BaseLookAt's position
 * toward them each frame. The Directly variants snap at once instead, and Flip mirrors the three
 * look-at anchors in Z.
 */
using UnityEngine;

public class PlayerTargetTransformHandler : MonoBehaviour {

	public Transform MoveTransform;
	public Transform Left;
	public Transform Right;

	public Transform LookAtFalling;
	public Transform LookAtRunning;
	public Transform LookAtBoosting;
	private Transform lookAtRunning2;

	public Transform BaseLookAt;

	private Transform target;
	private Transform targetLookAt;
	private Transform targetLookAt2;

	public void Awake() {
		target = Right;
		targetLookAt = LookAtFalling;

		// Builds a copy of the running anchor with Z negated, parented beside the falling anchor,
		// so Update can pick whichever running point lies further toward negative Z.
		lookAtRunning2 = ((GameObject)Object.Instantiate(LookAtRunning.gameObject, LookAtRunning.transform.position, Quaternion.identity)).transform;
		lookAtRunning2.position = new Vector3(lookAtRunning2.position.x, lookAtRunning2.position.y, -lookAtRunning2.position.z);
		lookAtRunning2.parent = LookAtFalling.parent;
	}

	public void SetTarget(Transform t) {
		target = t;
	}
	
	// Update is called once per frame
	public void Update () {
		// Turns at most 300 degrees per second toward the target's local rotation.
		MoveTransform.localRotation = Quaternion.RotateTowards(MoveTransform.localRotation, target.localRotation, Time.deltaTime * 300);	

		if(targetLookAt == LookAtRunning) {
			// Pick the running lookAt with the most
			// negative Z value
			var newTarget = (LookAtRunning.position.z < lookAtRunning2.position.z) ?
				 LookAtRunning.position : lookAtRunning2.position;

			BaseLookAt.position = Vector3.Lerp(BaseLookAt.position, newTarget, Time.deltaTime * 6);
		}
		else {
			BaseLookAt.position = Vector3.Lerp(BaseLookAt.position, targetLookAt.position, Time.deltaTime * 6);
		}
	}

	internal void SetTargetDirectly(Transform transform) {
		target = transform;
		MoveTransform.localRotation = target.localRotation;
	}

	public void SetLookPosition(Transform transform) {
		targetLookAt = transform;
	}

	public void SetLookPositionDirectly(Transform transform) {
		targetLookAt = transform;
		// Only the running anchor snaps BaseLookAt; any other anchor is still eased in by Update.
		if(transform == LookAtRunning) {
			BaseLookAt.transform.position = targetLookAt.transform.position;
		}
	}

	internal void Flip () {

		var lookAtRunning = LookAtRunning.localPosition;
		var lookAtBoosting = LookAtBoosting.localPosition;
		var lookAtFalling = LookAtFalling.localPosition;
		lookAtRunning.z = -lookAtRunning.z;
		lookAtBoosting.z = -lookAtBoosting.z;
		lookAtFalling.z = -lookAtFalling.z;

		LookAtRunning.localPosition = lookAtRunning;
		LookAtBoosting.localPosition = lookAtBoosting;
		LookAtFalling.localPosition = lookAtFalling;
	}
}
