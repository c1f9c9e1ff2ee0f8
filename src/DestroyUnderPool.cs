/*
 * Every 0.2 seconds, checks whether the grid has anything at this object's position. If not, it
 * destroys the object when DoDestroy is set, or otherwise returns it to the pool named poolName.
 */
using UnityEngine;
using System.Collections;

public class DestroyUnderPool : MonoBehaviour {

    public string poolName = "Nodes";

    public bool DoDestroy;
	void Start () {
        StartCoroutine(CheckUpdate());
	}

    IEnumerator CheckUpdate()
    {
        // Runs as long as the coroutine does; Unity stops coroutines when their object is
        // deactivated or destroyed.
        while (true)
        {
            yield return new WaitForSeconds(0.2f);
            if (Game.grid.CheckPosition(transform.position) == null && gameObject.activeSelf)
            {
                if (DoDestroy)
                {
                    Destroy(gameObject);
                }
                else
                {
                    PoolManager.Pools[poolName].Despawn(transform);
                }
            }
        }
    }
}
