/*
 * Surrounds a node with pooled ring objects that orbit it, plus a looping hum that wanders around
 * the ring. Init must run first to create the sound and spawn the objects. FixedUpdate then moves
 * them each physics step, and OnDespawned releases them.
 */
using UnityEngine;
using System.Collections.Generic;

public class RingedNode : MonoBehaviour {

    public List<GameObject> ringObjects;

    public float offset = 0;

    public float degreesBetween = 0;

    public int amountOfObjects;

    public float nodeSize = 0;

    private AudioSource audioSource;

    public static float speed = 35;

    public void Init(Node center, System.Random rand) {
        // Roughly one object per 35 units of node size plus 0 to 2 extra; a size-100 node gets 2
        // to 4.
        amountOfObjects = Mathf.FloorToInt((float)center.Size / 35) + rand.Next(0, 3);
        ringObjects = new List<GameObject>(amountOfObjects);


        audioSource = new GameObject().AddComponent<AudioSource>();
        audioSource.transform.position = transform.position;
        audioSource.clip = AudioManager.GetLooping("ElectricCubeLoop");
        audioSource.volume = Settings.Volume * 0.6f;
        audioSource.Play();
        audioSource.pitch = Random.Range(0.95f, 1.1f);
        audioSource.time = Random.value;
        audioSource.rolloffMode = AudioRolloffMode.Linear;
        audioSource.dopplerLevel = 0;
        audioSource.loop = true;

        var pool = PoolManager.Pools["Objects"];

        degreesBetween = 360f / amountOfObjects;
        nodeSize = center.Size;

        for (int i = 0; i < amountOfObjects; i++) {

            var ringObject = pool.Spawn(Game.library.ringObject.transform).gameObject;

            float radAngle = Mathf.Deg2Rad * degreesBetween * (i);

            Vector2 target = new Vector2(Mathf.Cos(radAngle), Mathf.Sin(radAngle));

            // Spawned at 1.4 times the node size, then pulled in to 1.2 by FixedUpdate.
            ringObject.transform.position = transform.position + (Vector3)target * nodeSize*1.4f;

            ringObjects.Add(ringObject);
        }
    }

    void FixedUpdate() {

        // The angle grows with game time at a rate capped by twice the game speed, wrapped to 360
        // degrees.
        offset = Game.timer * Mathf.Clamp(Game.gameIntensity, 0, Game.gameSpeed * 2) * speed;
        offset = offset % 360;

        Vector2 targetDirection = new Vector2();

        for (int i = 0; i < amountOfObjects; i++) {

            var ringObject = ringObjects[i];

            // A destroyed ring object makes the component remove itself and its sound, stopping
            // the spin for every object.
            if ((ringObject) == false) {
                Destroy(audioSource.gameObject);
                Destroy(this);
                return;
            }

            float radAngle = offset + degreesBetween * (i);

            radAngle = Mathf.Deg2Rad * radAngle;

            targetDirection.x = Mathf.Cos(radAngle);
            targetDirection.y = Mathf.Sin(radAngle);

            // Moves each object through its rigidbody so the physics engine registers the motion.
            ringObject.rigidbody2D.MovePosition((Vector2)transform.position + targetDirection * nodeSize * 1.2f);
        }

        // Audio
        // A random point on the ring, at the radius the objects circle at.
        Vector3 audioPos = (Vector2)transform.position + Random.insideUnitCircle.normalized * nodeSize * 1.2f;
        // Eases the sound 10% toward a fresh random point on the ring each step.
        audioSource.transform.position = Vector3.Lerp(
            audioSource.transform.localPosition, audioPos, 0.1f);

        // After death the hum fades toward at most 0.1 volume, scaled by the fade alpha.
        if (Game.player && Game.player.isDead) {
            audioSource.volume = Mathf.Lerp(audioSource.volume, Mathf.Min(0.1f, Settings.Volume) * FadeManager.alpha, Time.deltaTime * 0.75f);
        }
    }

    void OnDespawned() {

        if((audioSource)) {
            Destroy(audioSource.gameObject);
        }

        // Detaches each surviving ring object and hands it to the despawner; destroyed ones are
        // skipped.
        foreach (GameObject go in ringObjects) {
            if (go == null) continue;
            go.transform.parent = null;
            Game.Despawner.Despawn(go.transform);
        }
        Destroy(this);
    }
}
