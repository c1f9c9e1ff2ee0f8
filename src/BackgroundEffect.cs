/*
 * Makes the mesh's vertices bob up and down, each on its own. Start gives every vertex a random
 * speed and phase. DoUpdate runs once from Start and then every frame unless DontUpdate is set; it
 * rewrites each vertex height and recomputes the normals.
 */
using UnityEngine;

public class BackgroundEffect : MonoBehaviour
{
    float[] speeds;
    public float minSpeed = 0.2f;
    public float maxSpeed = 0.5f;
    public float range = 0.01f;
    private Vector3[] batchedPositions;
    private float[] offsets;
    private MeshFilter filter;
    public bool DontUpdate;
    // Use this for initialization
    void Start()
    {
        // Reading .mesh gives this object its own mesh instance, so the edits below don't change
        // the shared asset.
        var meshVertricies = GetComponent<MeshFilter>().mesh.vertices;
        batchedPositions = meshVertricies;

        speeds = new float[batchedPositions.Length];
        offsets = new float[batchedPositions.Length];

        for (int i = 0; i < batchedPositions.Length; i++)
        {
            speeds[i] = Random.Range(minSpeed, maxSpeed);
            // A random phase in [0,1] keeps vertices with equal speeds from moving together.
            offsets[i] = Random.value;
            // The vertex's own y is dropped. PingPong runs from 0 to 2*range, so subtracting range
            // gives a height in [-range, range], which is -0.01 to 0.01 by default.
            batchedPositions[i] = new Vector3(
                                   meshVertricies[i].x,
                                    Mathf.PingPong(Time.time * speeds[i] + offsets[i], range * 2f) - range,
                                    meshVertricies[i].z);
        }
        filter = GetComponent<MeshFilter>();
        filter.mesh.vertices = batchedPositions;
        DoUpdate();
    }

    // Update is called once per frame
    void Update()
    {
        // With DontUpdate set, the mesh stays as the single DoUpdate call in Start left it.
        if (DontUpdate)
        {
            return;
        }
        DoUpdate();
    }

    void DoUpdate()
    {
        for (int i = 0; i < batchedPositions.Length; i++)
        {
            batchedPositions[i] = new Vector3(
                                    batchedPositions[i].x,
                                    Mathf.PingPong(Time.time * speeds[i] + offsets[i], range * 2f) - range,
                                    batchedPositions[i].z);
        }
        filter.mesh.vertices = batchedPositions;
        // Normals are recomputed because the heights change every frame and lighting depends on
        // them.
        filter.mesh.RecalculateNormals();
    }
}
