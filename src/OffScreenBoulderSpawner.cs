/*
 * Spawns boulders from the pooled "Objects" set just outside the camera view and pushes them
 * toward the player. Start waits one frame, then registers the instance, takes a seeded generator
 * and sets the first spawn time. FixedUpdate reschedules and calls Spawn whenever that time has
 * passed.
 */
using UnityEngine;
using System;
using System.Collections;

public class OffScreenBoulderSpawner : MonoBehaviour
{
    SpawnPool objectsPool;
    Transform prefab;
    System.Random random;

    public static OffScreenBoulderSpawner Instance;

    public float rate = 5f;
    public float force = 2000f;
    public float dist = 120f;

    public float nextSpawn = 100f;

    IEnumerator Start()
    {
        yield return null;
        Instance = this;

        random = Game.GameRandomizer.GetTier3Randomizer();

        // A larger modifier shortens the interval; rate 5 with modifier 2 gives 2.5 s.
        rate = rate / GameSettings.BoulderRateModifier;

        objectsPool = PoolManager.Pools["Objects"];
        prefab = Game.library.randomBoulder.transform;

        nextSpawn = Time.time + BRAVAFENRandom.RandomFloatRange(rate, rate * 1.6f, random);
    }

    void FixedUpdate()
    {
        // Nothing spawns until Start has assigned the prefab.
        if (Time.time > nextSpawn && prefab != null)
        {
            // Intervals vary from rate to 1.6 × rate and shrink only once intensity passes 2; an
            // intensity of 4 halves them.
            nextSpawn = Time.time + BRAVAFENRandom.RandomFloatRange(rate, rate * 1.6f, random) / Mathf.Max(Game.gameIntensity * 0.5f, 1f);
            Spawn();
        }
    }

    void Spawn()
    {
        // No boulders spawn during the first 2 seconds of the timer.
        if (Game.timer < 2f)
            return;

        Vector2 spot = Vector2.zero;
        float zpos = -Camera.main.transform.position.z;

        // A draw of 2 picks the top edge, 1 the right edge and 0 the left edge, each 7% of the
        // viewport outside the screen.
        int randomSide = random.Next(0,3);

        if (randomSide > 1)
        {
            spot = Camera.main.ViewportToWorldPoint(new Vector3(BRAVAFENRandom.RandomFloatRange(.1f, .9f, random), 1.07f, zpos));
        }
        else if (randomSide == 1)
        {
            spot = Camera.main.ViewportToWorldPoint(new Vector3(1.07f, BRAVAFENRandom.RandomFloatRange(.6f, .9f, random), zpos));
        }
        else //0
        {
            spot = Camera.main.ViewportToWorldPoint(new Vector3(-.07f, BRAVAFENRandom.RandomFloatRange(.6f, .9f, random), zpos));
        }

        // fix for null reference exceptions when player spawns in middle of off screen spawn
        if (Physics2D.OverlapPoint(spot))
            return;

        Transform obj = objectsPool.Spawn(prefab, (Vector3)spot, Quaternion.identity);

        Vector2 towardsPlayer;

        towardsPlayer = (((Vector2)Game.player.transform.position - spot).normalized + new Vector2(BRAVAFENRandom.RandomFloatRange(-.1f, .1f, random), BRAVAFENRandom.RandomFloatRange(-.1f, -.3f, random)));

        if (obj)
        {
            // The impulse aims 5 units above the player, shifted along the jittered towardsPlayer
            // direction by 3–10 units.
            obj.rigidbody2D.AddForce(-(spot - ((Vector2)Game.player.transform.position + Vector2.up * 5f + towardsPlayer * BRAVAFENRandom.RandomFloatRange(3f, 10f, random) )).normalized * force, ForceMode2D.Impulse);  // push towards down, exclude weight
        }
    }
}
