/*
 * Keeps a list of transforms added and removed by callers. Each frame it compares each one's flat
 * distance from this object with the distance to transformA; SourceA and SourceB are exposed for
 * assignment.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoopingSoundManager : MonoBehaviour {

	public AudioSource SourceA, SourceB;
	
	private Transform transformA, transformB;

	List<Transform> relevantTransforms = new List<Transform>();

	public void AddObject(Transform t) {
		relevantTransforms.Add(t);
	}

	public void RemoveObject(Transform t) {
		relevantTransforms.Remove(t);
	}
	
	void Update() {
		// The cast drops z, so distances are measured in the x-y plane only.
		var position = (Vector2)transform.position;

		foreach (var t in relevantTransforms) {
			if (transformA == null) {
				continue;
			}
			if (Vector2.SqrMagnitude(position - (Vector2)t.position) < Vector2.SqrMagnitude(position - (Vector2)transformA.position)) {
				
			}
		}
	}
}
