/*
 * Deactivates its object on Awake unless Inverted is set.
 */
using UnityEngine;

public class PCSwitch : MonoBehaviour
{
    public bool Inverted;

    void Awake()
    {
        if (!Inverted)
            gameObject.SetActive(false);
    }
}
