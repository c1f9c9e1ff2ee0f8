/*
 * When this renderer becomes visible, forwards OnBecameVisible by message to the Relay behaviour.
 */
using UnityEngine;

public class OnBecameVisibleRelay : MonoBehaviour
{
    public MonoBehaviour Relay;

    void OnBecameVisible()
    {
        Relay.SendMessage("OnBecameVisible");
    }
}
