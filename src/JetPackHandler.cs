/*
 * Runs the jetpack particle effects from the player's boost state. StartBoost plays a burst aimed
 * along the boost and turns on the trail at maxStartSize. While jumping, FixedUpdate shrinks the
 * trail toward minStartSize. EndBoost shrinks it step by step and then stops it, unless a new
 * boost begins first. Hits and death replay short effects, and Detach unparents everything.
 */
using UnityEngine;
using System.Collections;

public class JetPackHandler : MonoBehaviour
{
	public ParticleSystem particles;
	public ParticleSystem jumpBurst;
	public ParticleSystem lastHitJumpBurst;
	public ParticleSystem hardHitParticles;
	public ParticleSystem lightHitParticles;
	public ParticleSystem dieParticles;
	public BasePlayer player;

	public ParticleSystem[] AdditionalParticles;

	public float minStartSize = 1;
	public float maxStartSize = 12;
	
	void Start ()
	{
		particles.enableEmission = false;
		
		foreach(var p in AdditionalParticles)
			p.enableEmission = false;
	}
	
	public void StartBoost (Vector3 dir, bool lastJump = false)
	{					
		StartCoroutine(DoStartBoost(dir, lastJump ? lastHitJumpBurst : jumpBurst));
	}

    public IEnumerator DoStartBoost(Vector3 dir, ParticleSystem burst)
    {
        burst.Stop();
        // Mixes the boost direction with −Z before the burst is pointed along it.
        burst.transform.up = (dir * 3 + (-Vector3.forward)).normalized;
        burst.enableEmission = false;
        burst.enableEmission = true;
        burst.Play();

        burst.Stop();

        yield return null;
        // Once Detach has unparented the burst, the coroutine stops here without replaying it or
        // turning the trail back on.
        if (burst.transform.parent == null)
            yield break;
        burst.Play();

        particles.startSize = maxStartSize;
        particles.enableEmission = true;

        foreach (var p in AdditionalParticles)
            p.enableEmission = true;
    }
	
	void FixedUpdate ()
	{
		// Only while boosting, so that DisableJetPack's shrinking can reach its end.
		if (player.jumping)
			particles.startSize = Mathf.Lerp(particles.startSize, minStartSize, Time.fixedDeltaTime * 3);
		// The particles drift upward more strongly as game speed rises.
		particles.gravityModifier = -Game.gameSpeed * 0.05f;
	}
	
	public void EndBoost ()
	{
		if(!gameObject.activeSelf)
			return;

		StartCoroutine(DisableJetPack());

		foreach(var p in AdditionalParticles)
			p.enableEmission = false;
	}
	
	public void HardHit ()
	{
		if (particles.enableEmission) {
			// A hard hit matches the trail's current size, a light one uses 40% of it, and both
			// happen only while the trail is emitting.
			hardHitParticles.startSize = particles.startSize * 1;
			StartCoroutine (Hit(hardHitParticles));
		}
	}
	
	/// <summary>
	/// Restarts the given system by playing, stopping and muting it, then turns it back on a frame
	/// later. It uses the parameter, not the trail field.
	/// </summary>
	IEnumerator Hit (ParticleSystem particles)
	{		
		particles.Play ();		
		particles.Stop ();
		particles.enableEmission = false;
		
		yield return null;
		particles.enableEmission = true;
		particles.Play ();
	}
	
	public void LightHit ()
	{
		if (particles.enableEmission) {
			lightHitParticles.startSize = particles.startSize * 0.4f;
			StartCoroutine (Hit (lightHitParticles));
		}
	}
	
	public void Die ()
	{
        if (player.jumping)
			StartCoroutine (Hit (dieParticles));
	}
	
	public void Detach ()
	{
		Die();
		lastHitJumpBurst.transform.parent = null;
		jumpBurst.transform.parent = null;
		
		hardHitParticles.transform.parent = null;
		lightHitParticles.transform.parent = null;
		dieParticles.transform.parent = null;
		
		particles.transform.parent = null;
		particles.enableEmission = false;
		
	}
	
	IEnumerator DisableJetPack ()
	{
		// Each step multiplies the size by 0.75 every 0.06 s. Starting from 12, it takes 25 steps,
		// about 1.5 s, to drop below 0.01.
		while (particles.startSize > 0.01f) {
			if (player.jumping)
				yield break;
			particles.startSize *= 0.75f;
			yield return new WaitForSeconds (0.06f);
		}
		if (!player.jumping)
			particles.enableEmission = false;
	}
}
