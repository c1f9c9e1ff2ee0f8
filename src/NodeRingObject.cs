/*
 * Spins the mesh about a random unit axis picked on each enable, with speed scaled by game
 * intensity, and resets the object's scale to 10 on enable.
 */
using UnityEngine;

public class NodeRingObject : MonoBehaviour
{
    private Vector3 axis;
    private static float speed = 300;
    public Transform meshTransform;

    void OnEnable()
    {
        axis = Random.insideUnitSphere.normalized;
        meshTransform.rotation = Random.rotation;

        transform.localScale = ( Vector3.one * 10f );
    }

    void Update()
    {
        meshTransform.Rotate( axis * speed * Game.gameIntensity * Time.deltaTime );
    }
}
