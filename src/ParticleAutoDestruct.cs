/*
 * Pooled particle effect that re-arms emission on each spawn and despawns itself once its
 * particles have all died.
 */
using UnityEngine;

public class ParticleAutoDestruct : MonoBehaviour
{
	public ParticleSystem particles;

	float startSize;

	bool hasRunned;

	void OnEnable ()
	{
		// The first enable caches the authored start size; later spawns restore it and looping.
		if (hasRunned)
		{
			particles.loop = true;
			particles.startSize = startSize;
		}
		else
		{
			startSize = particles.startSize;
			hasRunned = true;
		}



		transform.position = new Vector3 (transform.position.x, transform.position.y, Random.Range (-2f, 2f));

		particles.enableEmission = true;
	}
	
	// Update is called once per frame
	void Update ()
	{

		if (!particles.IsAlive())
		{
			PoolManager.Pools["Objects"].Despawn(transform);

		}
	}

	void OnDespawned()
	{

		particles.enableEmission = false;
	}
}
