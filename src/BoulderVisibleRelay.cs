/*
 * Forwards this renderer's visibility callbacks to the linked Boulder. On enable, it swaps in
 * ViewModeMaterial when GhostPlayer.ViewMode is on.
 */
using UnityEngine;

public class BoulderVisibleRelay : MonoBehaviour {

    public Boulder boulder;
    public Material ViewModeMaterial;

    void OnEnable()
    {
        if (GhostPlayer.ViewMode)
        {
            renderer.material = ViewModeMaterial;
        }
    }

    void OnBecameVisible()
    {
        boulder.OnBecameVisible();
    }

    void OnBecameInvisible()
    {
        boulder.OnBecameInvisible();
    }
}
