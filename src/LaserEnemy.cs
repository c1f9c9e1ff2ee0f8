/*
 * A spinning laser turret. It stays idle until it first becomes visible, then turns each frame and
 * casts its beam against BoundsMask out to LaserEnemyRange. It draws a tapering line, with
 * particles and a light placed where the beam hits. A hit on the player is flagged either by the
 * ray itself or by sweeping the directions between this frame and the last one. The next Update
 * checks line of sight and kills the player.
 */
using UnityEngine;
using System.Collections.Generic;

public class LaserEnemy : MonoBehaviour {

	public LayerMask PlayerMask;
	public LayerMask BoundsMask;
	public float rotationSpeed = 90f;
	public LineRenderer lineRenderer;
	public ParticleSystem particles;

	bool isEnabled = false;

	Vector2 lastFrameRayDir;

	public float playerCheckThreshold = 0.1f;

	float curRotationSpeed;

	public SphereCollider myCol;

	public static List<Color> RandomColors;

	public GameObject Light;

	void OnSpawned()
	{
		// The spin is rotationSpeed times the midpoint of game speed and intensity, clamped to
		// 0..2.4×gameSpeed. For example, speed 1 and intensity 3 give a midpoint of 2, which stays
		// under the cap of 2.4, so the spin is 180°/s with the default 90.
		curRotationSpeed = rotationSpeed * Mathf.Clamp(Mathf.Lerp(Game.gameSpeed, Game.gameIntensity, 0.5f), 0f, Game.gameSpeed * 2.4f);
		particles.enableEmission = false;
		isEnabled = false;
		if (GameSettings.CurrentMode == GameMode.SecretA) 
		{
			if(RandomColors == null)
			{
				RandomColors = new List<Color>();
				// In SecretA mode the beam color comes from the unseeded UnityEngine.Random.
				RandomColors.AddRange(new Color[]{ Color.red, Color.blue, Color.yellow, Color.green, Color.cyan, Color.magenta});
			}
			var randomColor = RandomColors[Random.Range(0, RandomColors.Count)];
			lineRenderer.SetColors(randomColor, randomColor);

		}
	}

	public void Init (System.Random rand)
	{
		// The seeded Random reverses the spin half the time.
		if (BRAVAFENRandom.RandomFloatRange (0, 1, rand) > 0.5)
			curRotationSpeed = -curRotationSpeed;
	}

	static readonly string[] DeathDescriptions = new string[] { "death_laserenemy1", "death_laserenemy2", "death_laserenemy3"};

	void Update () 
	{
		// A hit flagged in the previous frame is settled at the start of this one.
		if (tryHitPlayer)
			HitPlayer ();

		lineRenderer.SetPosition (1, transform.position);
		lineRenderer.SetPosition (0, transform.position);

		var distToPlayer = Vector2.Distance (transform.position, Game.player.transform.position);

		if(isEnabled)
		{
			lineRenderer.SetPosition (0, transform.position);
			transform.eulerAngles += new Vector3(0, 0, Time.deltaTime * curRotationSpeed);

			RaycastHit2D boundRay = Physics2D.Raycast (transform.position, transform.up, GameSettings.LaserEnemyRange, BoundsMask);
			float visibleLen;

			if (boundRay.collider)
			{						
				lineRenderer.SetPosition (1, boundRay.point);		
				
				var len = Vector2.Distance(transform.position, boundRay.point);
				// The width runs from 10 at the turret to 10×(1 − len/range) at the hit. A hit at
				// half range ends at width 5.
				lineRenderer.SetWidth(10, 10 - 10 * (len / GameSettings.LaserEnemyRange));
				
				
				particles.enableEmission = true;
				particles.transform.position = boundRay.point;
				particles.transform.forward = boundRay.normal;
				
				Light.transform.position = particles.transform.position - Vector3.forward * 20 + particles.transform.forward * 5;			
				
				if(boundRay.collider.gameObject.tag == "Player" && len < GameSettings.LaserEnemyRange * 0.95f)
				{
					tryHitPlayer = true;
				}

                // The length used for the sweep is capped at 95% of the range.
                visibleLen = Mathf.Clamp(len, -1, GameSettings.LaserEnemyRange * 0.95f);
			}
			else
			{
				lineRenderer.SetWidth(10, 0.001f);
				lineRenderer.SetPosition(1, transform.position + transform.up * GameSettings.LaserEnemyRange);
				particles.enableEmission = false;
				
				visibleLen = GameSettings.LaserEnemyRange * 0.95f;
				Light.transform.position = transform.position + transform.up * GameSettings.LaserEnemyRange;
			}

			var playerDir = (Game.player.transform.position - transform.position).normalized;
			// The sweep runs only when the player is nearly straight ahead (dot product above 1 −
			// threshold, 0.9 by default) and within the visible length. It steps by
			// 100/visibleLen, so a length of 500 gives 5 samples between the current and previous
			// beam direction.
			if (Vector2.Dot (transform.up, playerDir) > 1-playerCheckThreshold && distToPlayer < visibleLen) {
				for(float i = 0f ; i < 1 ; i += 100 / visibleLen)
				{
					if(Game.player.isDead)
						return;

					var dir = Vector3.Slerp(transform.up, (Vector3)lastFrameRayDir, i);
					if(PlayerLineIntersection.Intersects(transform.position, transform.position + dir * visibleLen))
					{
						tryHitPlayer = true;
						break;
					}
				}
			} 
		}
		else 
		{				
			lineRenderer.SetPosition(1, transform.position);
			particles.enableEmission = false;
			Light.transform.position = transform.position;
		}
		lastFrameRayDir = transform.up;
	}

	bool tryHitPlayer = false;
	void HitPlayer()
	{
		RaycastHit2D cast = Physics2D.Linecast(transform.position, Game.player.transform.position, BoundsMask);
		// The player dies if the linecast meets nothing or meets the player, and this death type
		// is recorded in PlayerPrefs.
		if (!cast || cast.collider.tag == "Player" || cast.collider == null) {
			PlayerPrefs.SetInt("death_"+DeathAchievements.LaserEnemy, 1);
			Game.player.Die (DeathDescriptions [Random.Range (0, DeathDescriptions.Length)]);
		}
		tryHitPlayer = false;
	}

	void OnBecameVisible()
	{
		if (!isEnabled) {
			// On the first sighting, the beam starts pointing away from the frame center.
			transform.up = (transform.position - (Vector3)Game.centerOfFrame).normalized;
		}
		isEnabled = true;
	}
}
