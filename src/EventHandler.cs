/*
 * Schedules a run's recurring events with Invoke, drawing every delay and choice from the seeded
 * randomizer returned by GetTier2Randomizer. These events are random lasers, skipped in the
 * tutorial, and side rays that enter from either side. Each event reschedules itself. Start waits
 * one fixed step before registering this object as Game.eventHandler.
 */
using UnityEngine;
using System.Collections;

public class EventHandler : MonoBehaviour {
	private System.Random random;

	public float randomLaserSeconds = 10f;
	private float randomLaserProbability = 50f;
	public float maxEnemyProbability = 20f;

	private IEnumerator Start() {
		yield return new WaitForFixedUpdate();

		Game.eventHandler = this;		

		RandomLaser.Reset();

		randomLaserSeconds = GameSettings.RandomLaserSeconds;

		random = Game.GameRandomizer.GetTier2Randomizer();

		if (GameSettings.CurrentMode != GameMode.Tutorial) {
			Invoke("RandomLaserEvent", BRAVAFENRandom.RandomFloatRange(
				GameSettings.RandomLaserStartTime, GameSettings.RandomLaserStartTime + randomLaserSeconds * 2f, random));
		}

		Invoke("SideRayEvent", BRAVAFENRandom.RandomFloatRange(
			GameSettings.SideRayMaxTime * 0.8f, GameSettings.SideRayMaxTime * 1.5f, random));
	}
	
	public void RandomLaserEvent() {
		// The chance adapts: a spawn halves it and a miss raises it by half, so 50 becomes 25 or
		// 75, making streaks in either direction less likely.
		if (BRAVAFENRandom.RandomFloatRange(0f, 100f, random) < randomLaserProbability) {
			RandomLaser.Spawn(random);

			randomLaserProbability /= 2f;
		} else {
			randomLaserProbability *= 1.5f;
		}

		Invoke("RandomLaserEvent", BRAVAFENRandom.RandomFloatRange(
			GameSettings.MinRandomLaserSeconds, randomLaserSeconds / Game.gameIntensity, random));
	}

	public void SideRayEvent() {
		float raySpeed = BRAVAFENRandom.RandomFloatRange(10f, 20f, random);
		GameObject ray = (GameObject)Instantiate(Game.library.sideRay,
			new Vector3(Game.centerOfFrame.x - 500f, 0f, 0f), Quaternion.identity);
		if (BRAVAFENRandom.RandomFloatRange(0f, 1f, random) > 0.5f) {
			ray.transform.position = new Vector3(Game.centerOfFrame.x + 500f, 0f, 0f);
			ray.GetComponent<SideRay>().Initiate(true, raySpeed);
		} else {
			ray.GetComponent<SideRay>().Initiate(false, raySpeed);
		}
		// raySpeed serves both as the ray's speed and as part of the wait before the next ray.
		Invoke("SideRayEvent", raySpeed + BRAVAFENRandom.RandomFloatRange(GameSettings.SideRayMinTime, GameSettings.SideRayMaxTime, random));
	}

	public void EnemySpawnCheck(Vector2 position, System.Random rand, Square sqr) {
		StartCoroutine(TryEnemySpawn(position, rand, sqr));
	}

	IEnumerator TryEnemySpawn(Vector2 position, System.Random rand, Square sqr) {
		yield return new WaitForFixedUpdate();
		Transform enemy = PoolManager.Pools["Objects"].Spawn(Game.library.laserEnemy.transform, position, Quaternion.identity);
		enemy.GetComponentInChildren<LaserEnemy>().Init(rand);
		sqr.SpawnedTransforms.Add(enemy);
	}
}
