/*
 * Simulates a 2D water surface as a strip mesh whose top row of vertices moves like a chain of
 * springs. Rebuild sizes the node count from width and nodeSpacing, builds the mesh and fits the
 * collider. Awake copies the top row into persistent native arrays and schedules the first
 * ModMeshJob. Each FixedUpdate completes the running job, writes the heights into the mesh and
 * schedules the next step, so one job runs between fixed steps. Trigger callbacks call MakeWave,
 * which records the nearest node for the next job to push down.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Unity.Collections;
using Unity.Jobs;

[RequireComponent(typeof(BoxCollider2D))]
public partial class Water2D : MonoBehaviour
{
    public Material waterMaterial;

    [SerializeField]
    public float nodeSpacing = 0.1f;
    public float width = 2f;
    public float height = 1f;

    /// <summary>
    /// These are the per-step spring pull toward the rest height, the velocity damping, and the
    /// share of a height difference passed to each neighbour.
    /// </summary>
    public float springconstant = 0.02f;
    public float damping = 0.04f;
    public float spread = 0.05f;
    float waveOffset = 0.5f;

    [SerializeField]
    Mesh mesh;

    [SerializeField]
    int countOfNodes;

    Vector2[] positions;

    /// <summary>
    /// This is the node the next scheduled step disturbs, where -1 means none and the last MakeWave
    /// before a step wins.
    /// </summary>
    int waveIndex = -1;

    NativeArray<Vector2> nPositions;
    NativeArray<float> nVelocities;
    NativeArray<float> nAccelerations;
    NativeArray<float> nLeftDeltas;
    NativeArray<float> nRightDeltas;

    ModMeshJob modMeshJob;
    JobHandle modMeshJobHandle;

    void Awake()
    {
        Rebuild();

        // Rebuild has just set countOfNodes and positions, so the arrays match in length, as
        // CopyFrom requires.
        nPositions =
        new NativeArray<Vector2>(countOfNodes, Allocator.Persistent, NativeArrayOptions.ClearMemory);

        nAccelerations =
        new NativeArray<float>(countOfNodes, Allocator.Persistent, NativeArrayOptions.ClearMemory);

        nVelocities =
        new NativeArray<float>(countOfNodes, Allocator.Persistent, NativeArrayOptions.ClearMemory);

        nRightDeltas =
        new NativeArray<float>(countOfNodes, Allocator.Persistent, NativeArrayOptions.ClearMemory);

        nLeftDeltas =
        new NativeArray<float>(countOfNodes, Allocator.Persistent, NativeArrayOptions.ClearMemory);

        nPositions.CopyFrom(positions);

        PrepareNextStep();
    }

    void FixedUpdate()
    {
        // The job owns the native arrays until it is completed, and reading them earlier is
        // blocked by the job safety checks.
        modMeshJobHandle.Complete();
        // modMeshJob.positions is the same buffer as nPositions, so the next job continues from
        // these heights.
        modMeshJob.positions.CopyTo(positions);

        var vertices = mesh.vertices;

        // Only the top row, indices below countOfNodes, moves, while the bottom row stays fixed.
        for (int i = 0; i < countOfNodes; i++)
        {
            vertices[i] = positions[i];
        }

        mesh.vertices = vertices;

        PrepareNextStep();

        // Trigger callbacks run after FixedUpdate, so a wave they record is captured by the next
        // PrepareNextStep and cleared right after it.
        waveIndex = -1;
    }

    public void PrepareNextStep()
    {
        modMeshJob = new ModMeshJob
        {
            springconstant = springconstant,
            damping = damping,
            spread = spread,
            height = height,
            positions = nPositions,
            velocities = nVelocities,
            accelerations = nAccelerations,
            leftDeltas = nLeftDeltas,
            rightDeltas = nRightDeltas,
            waveIndex = waveIndex
        };

        modMeshJobHandle = modMeshJob.Schedule();
    }

    [ContextMenu("Rebuild")]
    public void Rebuild()
    {
        // One node per spacing plus the closing edge. Example: width 2 and spacing 0.1 give 21
        // nodes.
        countOfNodes = Mathf.RoundToInt(width / nodeSpacing) + 1;
        positions = new Vector2[countOfNodes];
        BuildMesh();

        MeshFilter meshFilter = gameObject.GetComponent<MeshFilter>();
        if (meshFilter == null)
            meshFilter = gameObject.AddComponent<MeshFilter>();

        meshFilter.mesh = mesh;

        MeshRenderer meshRenderer = gameObject.GetComponent<MeshRenderer>();
        if (meshRenderer == null)
            meshRenderer = gameObject.AddComponent<MeshRenderer>();

        meshRenderer.sharedMaterial = waterMaterial;

        var boxCollider2D = GetComponent<BoxCollider2D>();
        boxCollider2D.size = new Vector2(width, height);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        MakeWave(other.transform.position);
    }

    void OnTriggerStay2D(Collider2D other)
    {
        var rigidbody2D = other.GetComponent<Rigidbody2D>();
        if (rigidbody2D == null) return;

        // Slow bodies make no waves while inside, and faster ones make one waveOffset ahead in
        // their direction of travel on every physics step.
        if (Mathf.Abs(rigidbody2D.velocity.x) < .25f) return;

        var position = other.transform.position;
        position.x += rigidbody2D.velocity.x > 0 ? waveOffset : -waveOffset;

        MakeWave(position);
    }

    void OnTriggerExit2D(Collider2D other)
    {
        MakeWave(other.transform.position);
    }

    /// <summary>
    /// Makes the wave at nearest node to specified world position (horizontal position)
    /// </summary>
    /// <param name="worldPosition">World position.</param>
    public void MakeWave(Vector3 worldPosition)
    {
        // Mesh vertices are local, so the point is converted first, and only x is compared.
        worldPosition = transform.InverseTransformPoint(worldPosition);

        Vector3[] vertices = mesh.vertices;

        //find nearest mesh node via transformation
        int finalIndex = -1;
        float minDif = float.MaxValue;

        for (int index = 0; index < countOfNodes; index++)
        {
            var diff = Mathf.Abs(vertices[index].x - worldPosition.x);
            // Strict less-than keeps the lower index on a tie. Example: with width 2 and spacing
            // 0.1, local x 0.04 picks node 10 at x 0.
            if (diff < minDif)
            {
                minDif = diff;
                finalIndex = index;
            }
        }

        waveIndex = finalIndex;
    }

    void BuildMesh()
    {
        mesh = new Mesh();

        // 2 vertices for every sample
        int count = countOfNodes * 2;

        // buid vertices
        Vector3[] vertices = new Vector3[count];
        float x = 0;
        var halfSize = new Vector3(width, height) / 2;
        Vector2[] uvs = new Vector2[count];

        for (int i = 0; i < countOfNodes; i++)
        {
            // The top vertex i sits at height/2 and the bottom vertex i + countOfNodes at
            // -height/2, both starting from x = -width/2.
            vertices[i] = new Vector3(x, height) - halfSize;
            vertices[i + countOfNodes] = new Vector3(x, 0) - halfSize;
            positions[i] = vertices[i];

            // u grows by one per height along x, so the texture repeats every height units.
            uvs[i] = new Vector2(x / height, 1);
            uvs[i + countOfNodes] = new Vector2(x / height, 0);

            x += nodeSpacing;
        }

        int[] m_Triangles = new int[(countOfNodes - 1) * 6];

        for (int i = 0; i < countOfNodes - 1; i++)
        {
            // Each gap between columns gets two triangles. Example: with 21 nodes, gap 0 uses
            // vertices 0, 1, 22 and 21, 0, 22.
            m_Triangles[i * 6 + 0] = i + 0;
            m_Triangles[i * 6 + 1] = i + 1;
            m_Triangles[i * 6 + 2] = i + countOfNodes + 1;

            m_Triangles[i * 6 + 3] = i + countOfNodes + 0;
            m_Triangles[i * 6 + 4] = i + 0;
            m_Triangles[i * 6 + 5] = i + countOfNodes + 1;
        }

        mesh.vertices = vertices;
        mesh.uv = uvs;
        mesh.triangles = m_Triangles;

        mesh.RecalculateNormals();
        mesh.RecalculateBounds();

        mesh.MarkDynamic();
    }

    void OnDestroy()
    {
        //Make sure that the job has finished before disposing of its instance 
        modMeshJobHandle.Complete();
        nPositions.Dispose();
        nAccelerations.Dispose();
        nVelocities.Dispose();
        nLeftDeltas.Dispose();
        nRightDeltas.Dispose();
    }

    /// <summary>
    /// One step of the surface: every node is a spring pulled toward the rest height, then its
    /// difference to each neighbour spreads to that neighbour over a few passes.
    /// </summary>
    struct ModMeshJob : IJob
    {
        const float waveVelocity = -0.05f;
        /// <summary>
        /// Each step repeats the neighbour spread this many times, so a disturbance travels further
        /// per step.
        /// </summary>
        const int spreadPasses = 8;

        public float springconstant;
        public float damping;
        public float spread;
        public float height;
        public int waveIndex;

        public NativeArray<Vector2> positions;
        public NativeArray<float> velocities;
        public NativeArray<float> accelerations;
        public NativeArray<float> leftDeltas;
        public NativeArray<float> rightDeltas;

        public void Execute()
        {
            // The surface rests at the top of the mesh, height / 2 above the transform.
            float rest = height / 2;
            int count = positions.Length;

            // A wave pushes its node down; the springs and the spread carry it along.
            if (waveIndex >= 0)
                velocities[waveIndex] += waveVelocity;

            for (int i = 0; i < count; i++)
            {
                var position = positions[i];
                // This is a damped spring integrated one step at a time. Example: k 0.02, damping
                // 0.04, height 0.4, rest 0.5 and no velocity give acceleration 0.002, velocity
                // 0.002 and height 0.402.
                accelerations[i] = -springconstant * (position.y - rest) - damping * velocities[i];
                velocities[i] += accelerations[i];
                position.y += velocities[i];
                positions[i] = position;
            }

            for (int pass = 0; pass < spreadPasses; pass++)
            {
                for (int i = 0; i < count; i++)
                {
                    if (i > 0)
                    {
                        // A positive delta means node i is higher, so the left neighbour is
                        // raised. Example: spread 0.05 with heights 0.5 and 0.4 adds 0.005 to the
                        // neighbour's velocity and, below, to its height.
                        leftDeltas[i] = spread * (positions[i].y - positions[i - 1].y);
                        velocities[i - 1] += leftDeltas[i];
                    }

                    if (i < count - 1)
                    {
                        rightDeltas[i] = spread * (positions[i].y - positions[i + 1].y);
                        velocities[i + 1] += rightDeltas[i];
                    }
                }

                // Heights change only after all deltas of the pass are known.
                for (int i = 0; i < count; i++)
                {
                    // leftDeltas[0] and the last rightDeltas entry are never written, and the same
                    // bounds checks keep them from being read.
                    if (i > 0)
                        positions[i - 1] += new Vector2(0, leftDeltas[i]);

                    if (i < count - 1)
                        positions[i + 1] += new Vector2(0, rightDeltas[i]);
                }
            }
        }
    }
}
