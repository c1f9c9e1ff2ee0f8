/*
 * Creates the sprite prefab at random intervals of minTime to maxTime seconds, just above the top
 * of this camera's view.
 */
using UnityEngine;

public class BGSpriteSpawner : MonoBehaviour {

    float nextTime;
    public GameObject spritePrefab;

    public float minRange = 100f;
    public float maxRange = 250f;

    public float minTime = 1f;
    public float maxTime = 10f;

	void Update () {
        if (nextTime < Time.time)
        {
           
            nextTime = Time.time + Random.Range(minTime, maxTime);
            // Viewport x from -0.5 to 1.5 covers the view width plus half of it on each side. y
            // 1.1 is just above the top edge, and z is the distance in front of the camera, from
            // minRange to maxRange.
            float x = Random.Range(-0.5f, 1.5f);
            Vector3 pos = camera.ViewportToWorldPoint(new Vector3(x, 1.1f, Random.Range(minRange, maxRange)));
            Instantiate(spritePrefab, pos, Quaternion.identity);
        }
	}
}
