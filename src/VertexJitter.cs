/*
 * Makes a mesh shimmer by rebuilding its vertices from a saved copy of the base positions every
 * 0.04 seconds while it is visible. In each tick some vertices get a small random offset, and a
 * few of those get a spike twice as strong. Explosion runs a half-second coroutine that scatters
 * the current jittered vertices around the local origin. Disabling or despawning restores the base
 * vertices and stops the repeating jitter; re-enabling restores them and restarts it.
 */
using System;
using System.Collections;
using Thinksquirrel.Utilities;
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class VertexJitter : MonoBehaviour
{
    protected Vector3[] basePos;

    [HideInInspector]
    public Mesh mesh;

    protected Vector3[] toJitter;

    public int minRandomRatio = 1;

    public int randomRatio = 1;

    public float maxStrength = 0.005f;

    public float strength = 0.005f;

    private float spikeStrength = 2f;

    public int spikeRatio = 1;

    private float invokeRate = 0.04f;

    private void Start()
    {
        if (mesh == null)
        {
            mesh = GetComponent<MeshFilter>().mesh;
        }
        // MarkDynamic is set before the frequent vertex rewrites below, and basePos stores the
        // untouched shape they restore.
        mesh.MarkDynamic();
        basePos = mesh.vertices;
        toJitter = new Vector3[basePos.Length];
    }

    private void OnEnable()
    {
        // OnEnable can run before Start, when basePos is still null, so the restore is skipped
        // then.
        if (basePos != null)
        {
            mesh.vertices = basePos;
        }
        InvokeRepeating("Jitter", this.invokeRate, this.invokeRate);
    }

    /// <summary>
    /// Rebuilds every vertex from basePos each tick, so offsets do not build up; vertices that are
    /// not picked go back to their base position.
    /// </summary>
    private void Jitter()
    {
        if (renderer.isVisible)
        {
            for (int i = 0; i < basePos.Length; i++)
            {
                // Range with ints excludes the upper bound, so this picks 1 of randomRatio + 1
                // values. With randomRatio 1, about half the vertices move.
                if (UnityEngine.Random.Range(0, randomRatio + 1) == randomRatio)
                {
                    // Range(0, 101) yields 0 to 100, so a spikeRatio of 1 makes about 1 in 101
                    // moved vertices a spike of ±2 × strength.
                    if (UnityEngine.Random.Range(0, 101) < spikeRatio)
                    {
                        toJitter[i] = new Vector3(UnityEngine.Random.Range(-strength * spikeStrength, strength * spikeStrength), UnityEngine.Random.Range(-strength * spikeStrength, strength * spikeStrength), UnityEngine.Random.Range(-strength * spikeStrength, strength * spikeStrength)) + basePos[i];
                    }
                    else
                    {
                        toJitter[i] = new Vector3(UnityEngine.Random.Range(-strength, strength), UnityEngine.Random.Range(-strength, strength), UnityEngine.Random.Range(-strength, strength)) + basePos[i];
                    }
                }
                else
                {
                    toJitter[i] = basePos[i];
                }
            }
            mesh.vertices = toJitter;
        }
    }

    public void Explosion()
    {
        StartCoroutine("ExplosionRoutine");
    }

    /// <summary>
    /// t grows by twice the frame time, so the scatter lasts about half a second, and its strength
    /// rises with t.
    /// </summary>
    private IEnumerator ExplosionRoutine()
    {
        // Converting the object's own position into local space gives the local origin.
        Vector3 center = transform.InverseTransformPoint(transform.position);
        float t = 0;
        while (t < 1)
        {
            t += Time.deltaTime * 2.0f;
            if (renderer.isVisible)
            {
                ExplosionJitter(t, center);
            }
            yield return null;
        }
    }

    private void ExplosionJitter(float _strength, Vector3 _center)
    {
        for (int i = 0; i < basePos.Length; i++)
        {
            // Works on the current jittered positions and compounds each frame. A negative factor
            // pushes the vertex away from the centre, a factor between 0 and 1 pulls it inward,
            // and a factor above 1 overshoots past it.
            toJitter[i] = toJitter[i] + (_center - toJitter[i]) * _strength * UnityEngine.Random.Range(-0.9f, 2.2f);
        }
        this.mesh.vertices = this.toJitter;
    }

    private void OnDespawned()
    {
        Reset();
    }

    private void OnDisable()
    {
        Reset();
    }

    /// <summary>
    /// Turns the component off, stops the repeating Jitter and puts the unjittered shape back.
    /// </summary>
    private void Reset()
    {
        this.enabled = false;
        CancelInvoke();
        if (this.basePos != null)
        {
            this.mesh.vertices = this.basePos;
        }
    }
}
