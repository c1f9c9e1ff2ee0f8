/*
 * Each frame the visuals move a lerpSpeed share of the way to the player.
 */
using UnityEngine;

public class PlayerGraphics : MonoBehaviour
{
	public static float lerpSpeed = 0.5f;

	void Start ()
	{
	    
	}
	
	void LateUpdate () {
		transform.position = Vector3.Lerp(transform.position, Game.player.transform.position, lerpSpeed);
	}
}
