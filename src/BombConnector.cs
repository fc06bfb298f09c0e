/*
 * Draws a laser link between two points. On the server, Connect spawns a networked two-point line
 * and then calls an RPC with only the endpoints. Each client then builds its own end-point and
 * sparkle particles and raises OnActivated, then OnDeactivated after connectTime seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class BombConnector : NetworkBehaviour
{

    /// <summary>
    /// Both events start with an empty handler, so they can be raised without subscribers or a null
    /// check.
    /// </summary>
    public event Action OnActivated = () => { };
    public event Action OnDeactivated = () => { };
    
    [SerializeField] private ParticleSystem pointEndsPrefab;
    [SerializeField] private ParticleSystem sparklesPrefab;
    [SerializeField] private LineRenderer laserBodyPrefab;
    

    public float connectTime = 0.5f;

    [ServerCallback]
    public void Connect(Vector3 start, Vector3 end)
    {
        if (!NetworkServer.active)
            return;
        
        var body = Instantiate(laserBodyPrefab, Root.transform);
        body.positionCount = 2;
        body.SetPosition(0, start);
        body.SetPosition(1, end);
        
        NetworkServer.Spawn(body.gameObject);
        
        RpcConnectEffect(start, end);
    }

    [ClientRpc]
    public void RpcConnectEffect(Vector3 start, Vector3 end)
    {
        StartCoroutine("ConnectCoroutine");

        var p1 = Instantiate(pointEndsPrefab, Root.transform);
        var p2 = Instantiate(pointEndsPrefab, Root.transform);
        var sp = Instantiate(sparklesPrefab, Root.transform);
        
        p1.transform.position = start;
        p2.transform.position = end;
        sp.transform.position = (start+end) / 2f;
        
        // The sparkles are turned so their up vector is perpendicular to the link. For example,
        // start (0,0) and end (2,0) give dir (-1,0) and up (0,1).
        var dir = (start - end).normalized;
        sp.transform.LookAt(sp.transform.position + Vector3.forward, new Vector2(dir.y, -dir.x));
        var shape = sp.shape;
        var dist = Vector3.Distance(start, end);
        // The emission shape spans the link from its midpoint, so a link 4 units long gets radius
        // 2.
        shape.radius = dist / 2f;
        
        var emission = sp.emission;

        // Emission is 10 per unit of length, so 4 units give 40 per second. A zero-length link
        // keeps the prefab's rate.
        emission.rateOverTime = dist > 0 ? dist * 10f : emission.rateOverTime;
        
        
    }
    
    private IEnumerator ConnectCoroutine()
    {
        OnActivated();
        yield return new WaitForSeconds(connectTime);
        OnDeactivated();
    }
}
