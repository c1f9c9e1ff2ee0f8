using UnityEngine;

public class Timer : MonoBehaviour {

    TextMesh text;
	// Use this for initialization
	void Start () {
        text = GetComponent<TextMesh>();
	}
	
	// Update is called once per frame
	void Update () {
        // The text is rewritten every frame with the default string form of Game.timer.
        text.text = "" + Game.timer;
	}
}
