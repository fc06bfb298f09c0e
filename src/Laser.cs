/*
 * A networked laser whose end points come from its LineRenderer on the server. Start copies them
 * into the synced start and end fields and builds the edge collider between them. The hooks write
 * the synced points back into the LineRenderer.
 */
using UnityEngine;
using UnityEngine.Networking;

[RequireComponent(typeof(EdgeCollider2D))]
[RequireComponent(typeof(LineRenderer))]
[RequireComponent(typeof(DamageDealer))]
public class Laser : NetworkBehaviour
{
    private EdgeCollider2D edgeCollider2D;
    private LineRenderer lineRenderer;

    [ServerCallback]
    private void Start()
    {
        if (!NetworkServer.active) { return; }

        edgeCollider2D = GetComponent<EdgeCollider2D>();
        lineRenderer = GetComponent<LineRenderer>();

        start = lineRenderer.GetPosition(0);
        end = lineRenderer.GetPosition(1);

        edgeCollider2D.enabled = true;
        edgeCollider2D.points = new Vector2[]
        {
            start, end
        };
    }

    [SyncVar(hook = "StartHook")]
    Vector3 start;

    [SyncVar(hook = "EndHook")]
    Vector3 end;

    public void StartHook(Vector3 start)
    {
        // Fetched here because on clients Start returns early and never sets lineRenderer.
        lineRenderer = GetComponent<LineRenderer>();
        lineRenderer.SetPosition(0, start);
    }

    public void EndHook(Vector3 end)
    {
        lineRenderer = GetComponent<LineRenderer>();
        lineRenderer.SetPosition(1, end);
    }
}
