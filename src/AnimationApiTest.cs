/*
 * Calls GoToAndStop(4) on the assigned anim when the component starts.
 */
using UnityEngine;

public class AnimationApiTest : MonoBehaviour 
{
	public TPSpriteAnimation anim;
	
	void Start()
	{
		anim.GoToAndStop(4);
	}
}
