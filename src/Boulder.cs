/*
 * Pooled boulder that lives for lifeLength seconds, caps its speed and fades out at the end.
 * OnEnable resets its size, speed and timers on each spawn. FixedUpdate shrinks it and turns off
 * its collider over the last tenth of its life. It despawns the boulder when its life ends, when
 * it falls 400 units below the player, or when the off-screen countdown set by the visibility
 * callbacks runs out.
 */
using UnityEngine;

public class Boulder : MonoBehaviour
{

    Vector3 size;
    public float lifeLength = 10f;
    float timer;
    public float maxSpeed = 100f;
    float speed;

    public TrailRenderer trail;
    public float trailTime = 5f;
    public float trailStartWidth = 20f;

    void Start()
    {
        // Start runs after the first OnEnable, so size is still zero on that first spawn; the
        // size.y check in OnEnable skips the reset until size is known.
        size = transform.localScale;
    }

    void OnEnable()
    {
        if (trail)
        {
            trail.time = trailTime;
            trail.startWidth = trailStartWidth;
        }
        collider2D.enabled = true;

        timer = 0;
        if (size.y != 0)
        {
            transform.localScale = size;
        }
        // Example: maxSpeed 100 and gameSpeedLerp 0.5 give a cap of 75.
        speed = Mathf.Lerp(maxSpeed / 2, maxSpeed, Game.gameSpeedLerp);
        rigidbody2D.AddTorque(Random.Range(-10000f, 10000f));

        outOfScreenTiming = true;
        // Gives a new boulder 8 seconds to come into view before it is despawned.
        outOfScreenTimer = 8;
    }

    bool outOfScreenTiming;
    float outOfScreenTimer;
    void FixedUpdate()
    {
        timer += Time.fixedDeltaTime;

        if (outOfScreenTiming)
        {
            outOfScreenTimer -= Time.fixedDeltaTime;
        }

        if (timer > lifeLength * 0.9f)
        {
            // Fraction of the way through the last 10% of life. With lifeLength 10, at 9.5 seconds
            // f is 0.5, so the scale is about half of size.
            float f = (timer - (lifeLength * 0.9f)) / (lifeLength - (lifeLength * 0.9f));
            if (trail)
            {
                trail.startWidth = Mathf.Lerp(trailStartWidth, 0, f);
                trail.time = Mathf.Lerp(trailTime, 0, f);
            }
            transform.localScale = Vector3.Lerp(size, size * 0.001f, f);

            //Disable Collider
            collider2D.enabled = false;
        }

        if (timer > lifeLength || transform.position.y < Game.player.transform.position.y -400f || outOfScreenTimer < 0)
        {
            PoolManager.Pools["Objects"].Despawn(transform);
        }

        // Compares squared lengths to avoid a square root; a faster velocity keeps its direction
        // and is cut down to speed.
        if (rigidbody2D.velocity.sqrMagnitude > (speed * speed))
        {
            rigidbody2D.velocity = rigidbody2D.velocity.normalized * speed;
        }
    }

    public void OnCollisionEnter2D(Collision2D col)
    {
        // The collision sound plays only while the boulder is visible.
        if (!outOfScreenTiming)
        {
            // Random.Range with ints excludes the upper bound, so one of four sounds, 1 to 4, is
            // picked.
            AudioManager.PlaySound("RockCollide" + Random.Range(1, 5), transform.position, 0.1f, 0.5f, false, 1f);
        }
    }

    public void OnBecameVisible()
    {
        outOfScreenTiming = false;
    }

    public void OnBecameInvisible()
    {
        outOfScreenTiming = true;
        // For example, gameSpeed 2 allows 1.25 seconds off screen before despawn.
        outOfScreenTimer = 2.5f / Game.gameSpeed;
    }

    /// <summary>
    /// Zeroes the velocity so a later spawn starts at rest instead of with the old speed.
    /// </summary>
    void OnDespawned()
    {
        rigidbody2D.velocity = Vector3.zero;
    }
}
