/*
 * Spins this object, and each object in OtherObjectsToRotate, around z at amount degrees per
 * second, taken from GameSettings. It turns itself off in Start when camera wobble is disabled.
 */
using UnityEngine;

public class CameraWobble : MonoBehaviour
{
    public float amount;
    public GameObject[] OtherObjectsToRotate;

    void Start()
    {
        if (!GameSettings.CameraWobble)
        {
            enabled = false;
        }
        amount = GameSettings.CameraWobbleSpeed;
    }
    void Update()
    {
        // Scaled by deltaTime so the turn rate does not depend on frame rate.
        transform.Rotate(new Vector3(0,0, Time.deltaTime * amount));
        foreach (var item in OtherObjectsToRotate)
        {
            item.transform.Rotate(new Vector3(0, 0, Time.deltaTime * amount));
        }
    }
}
