/*
 * Component whose only member, OnEnable, has an empty body.
 */
using UnityEngine;

public class CanBeFlipped : MonoBehaviour {
	void OnEnable () {
	}
}
