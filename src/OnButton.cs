/*
 * Lets a key press, a held key or a held UI control trigger the Button on the same object, but
 * only while that Button is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class OnButton : MonoBehaviour {

	public KeyCode Key;
	float lastEnableTime;

	bool isHolding;
	public bool Holdable;
	void Update() {
		// Keys are ignored for 0.2 s after enabling. Holdable keys fire every frame while held,
		// and BeginHold/EndHold fire every frame with no delay.
		if(lastEnableTime + 0.2 < Time.time && Input.GetKeyDown(Key)) {
			OnButtonClick();
		} else if (Holdable && lastEnableTime + 0.2 < Time.time && Input.GetKey(Key)) {
			OnButtonClick();
		}
		else if (isHolding) {
			OnButtonClick();
		}

	}

	void OnEnable() {

		lastEnableTime = Time.time;
	}

	public void OnButtonClick() {
		Button button = GetComponent<Button>();
		if (button.enabled) {
			button.onClick.Invoke();
		}
	}

	public void BeginHold() {
		isHolding = true;
	}

	public void EndHold() {
		isHolding = false;
	}

}
