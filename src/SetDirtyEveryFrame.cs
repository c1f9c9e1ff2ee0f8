/*
 * Marks the assigned UI graphic fully dirty every frame, making it rebuild.
 */
using UnityEngine;

public class SetDirtyEveryFrame : MonoBehaviour {
	public UnityEngine.UI.Graphic Graphic;

	void Update() {
		Graphic.SetAllDirty();
	}
}
