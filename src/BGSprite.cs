/*
 * Background sprite that picks a random image, scale and falling speed each time it is enabled. It
 * then drifts down until it is 10 units below Game.poolPos and returns itself to the "Objects"
 * pool.
 */
using UnityEngine;

public class BGSprite : MonoBehaviour {

    SpriteRenderer sprite;
    public Sprite[] sprites;
    float speed;

    void OnEnable()
    {
        // The renderer is cached on the first enable and reused on later pool respawns.
        if (sprite == null)
        {
            sprite = GetComponent<SpriteRenderer>();
        }
        sprite.sprite = sprites[Random.Range(0, sprites.Length)];
        transform.localScale = Vector3.one * Random.Range(10f, 30f);
        speed = Random.Range(10f, 20f);
    }
	
	// Update is called once per frame
	void Update () {
        transform.position += Vector3.down * Time.deltaTime * speed;
        if (transform.position.y < Game.poolPos - 10f)
        {
            PoolManager.Pools["Objects"].Despawn(transform);
        }
	}
}
