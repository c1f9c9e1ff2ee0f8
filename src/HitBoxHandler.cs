/*
 * Keeps the player's active hitbox in step with the animation. Each frame it maps the layer-0
 * animator state to a label and turns on only the child colliders whose object name contains that
 * label.
 */
using UnityEngine;
using System.Linq;

public class HitBoxHandler : MonoBehaviour
{
	public Animator anim;
	Collider2D[] colliders;

	string curanim = string.Empty;

	void Start()
	{
		colliders = GetComponentsInChildren<Collider2D>(true);
	}

	void Update()
	{
		var state = anim.GetCurrentAnimatorStateInfo(0);

		if(state.IsName("Run") || state.IsName("Slide"))
			SetCurAnim("RUNNING");
		else if(state.IsName("Jump") || state.IsName("Float"))
			SetCurAnim("FALLING");
		else if(state.IsName("Fall transition"))
			SetCurAnim("FALLING");
		else if(state.IsName("Fall"))
			SetCurAnim("FALLING");
		else if(state.IsName("Impact"))
			SetCurAnim("HARD LANDING");
	}

	void SetCurAnim(string state)
	{
		// The colliders are switched only when the label changes; states not listed leave the
		// current set as it is.
		if(curanim == state)
			return;

		curanim = state;

		foreach (var c in colliders)
			if(c.gameObject.name.Contains(state))
				c.gameObject.SetActive(true);
			else
				c.gameObject.SetActive(false);
	}
}
