/*
 * Makes a mesh wobble by moving each vertex, every frame, between plus and minus a small random
 * offset around its base position. The movement follows an AnimationCurve driven by a ping-pong
 * timer. Each vertex gets its own phase from its index, and each object gets a random start
 * offset; one vertex, ignoreIndex, is left in place.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Wobble : MonoBehaviour
{
    public int ignoreIndex;
    private List<Vector3> poss;
    private List<Vector3> basePos;
    private MeshFilter m;
    private List<Vector3> RandomOffset = new List<Vector3>();
    public AnimationCurve curve;
    private float baseRandomOffset;
    public float val = 0.001f;
    public float speed = 0.4f;
    public float offsetVal = 1000f;

    private void Start()
    {
        // basePos is a separate copy, so the offsets in poss are always measured from the original
        // shape.
        poss = new List<Vector3>(gameObject.GetComponent<MeshFilter>().mesh.vertices);
        basePos = new List<Vector3>(poss.ToArray());
        m = gameObject.GetComponent<MeshFilter>();
        foreach (Vector3 unit3 in poss)
        {
            // insideUnitCircle is a Vector2, so each offset becomes a Vector3 with z = 0 and the
            // wobble stays in the mesh's XY plane.
            RandomOffset.Add(UnityEngine.Random.insideUnitCircle);
        }
        baseRandomOffset = UnityEngine.Random.Range(0f, 1f);
    }

    private void Update()
    {
        for (int i = 0; i < poss.Count; i++)
        {
            if (i == ignoreIndex)
            {
                continue;
            }
            // The phase shrinks with the index. With offsetVal 1000, vertex 4 is shifted by 250
            // and vertex 8 by 125.
            float phaseOffset = offsetVal / i;
            var unit3 = RandomOffset[i];
            poss[i] = basePos[i] + Vector3.Lerp(-unit3 * val, unit3 * val, curve.Evaluate(Mathf.PingPong((Time.time + baseRandomOffset + phaseOffset) * speed, 1f)));
        }
        m.mesh.vertices = poss.ToArray();
    }
}
