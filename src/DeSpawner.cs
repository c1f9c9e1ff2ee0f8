/*
 * Spreads despawning over frames. Callers queue transforms through Despawn, and Update returns at
 * most one node and one object to their pools per frame. Nothing is despawned while the player is
 * dead.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class DeSpawner : MonoBehaviour
{

    SpawnPool nodesPool;
    SpawnPool objPool;

    Queue<Transform> nodesToDespawn = new Queue<Transform>();
    Queue<Transform> objectsToDespawn = new Queue<Transform>();
    // Use this for initialization
    IEnumerator Start()
    {
        // Waits one frame before looking up the pools; Game.Despawner stays unset until then.
        yield return null;
        nodesPool = PoolManager.Pools["Nodes"];
        objPool = PoolManager.Pools["Objects"];

        Game.Despawner = this;
    }

    // Update is called once per frame
    void Update()
    {
        if (Game.player.isDead)
        {
            return;
        }

        if (nodesToDespawn.Count > 0)
        {
            var tr = nodesToDespawn.Dequeue();
            // Skips transforms that were already despawned, so queuing the same one twice is
            // harmless.
            if (nodesPool.IsSpawned(tr))
            {
                nodesPool.Despawn(tr);
            }
        }

        if (objectsToDespawn.Count > 0)
        {
            var tr = objectsToDespawn.Dequeue();
            if (objPool.IsSpawned(tr))
            {
                objPool.Despawn(tr);
            }
        }
    }

    /// <summary>
    /// obj true, the default, sends the transform to the "Objects" pool; false sends it to "Nodes".
    /// </summary>
    public void Despawn(Transform tr, bool obj = true)
    {
        if (obj)
        {
            objectsToDespawn.Enqueue(tr);
        }
        else
        {
            nodesToDespawn.Enqueue(tr);
        }
    }
}
