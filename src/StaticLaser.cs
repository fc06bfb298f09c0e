/*
 * Cycles a fixed laser on a server-driven timer: after delay, it is active for activeTime, then
 * asleep for sleepTime, and repeats. Update runs only on an active server and advances the
 * counters. Every frame of a phase it sends RpcActivate or RpcSleep. The working flag makes
 * repeats of the same state no-ops on each client. Activating sets the enemy state and enables the
 * sparkles, line and collider, and sleeping reverses it.
 */
using UnityEngine;
using UnityEngine.Networking;

[RequireComponent(typeof(LineRenderer))]
public class StaticLaser : EnemyBase
{
    ParticleSystem sparkles;
    LineRenderer lineRenderer;
    EdgeCollider2D detector;

    [SerializeField] float delay;
    [SerializeField] float activeTime;
    [SerializeField] float sleepTime;
    
    /// <summary>
    /// Tracks the shown state, so the RPCs sent every frame change things only on a transition.
    /// </summary>
    public bool working = false;

    public float lastTime = 0;
    /// <summary>
    /// Never reset, so the delay applies once at start.
    /// </summary>
    public float currentDelay = 0;
    public float currentActiveTime = 0;
    public float currentSleepTime = 0;

    float fullTime
    {
        get
        {
            return activeTime + sleepTime;
        }
    }

    void Awake()
    {
        sparkles = this.GetRequiredComponentInChildren<ParticleSystem>();
        lineRenderer = GetComponent<LineRenderer>();
        detector = GetComponent<EdgeCollider2D>();
    }

    [ServerCallback]
    void Update()
    {
        if (!NetworkServer.active)
        {
            return;
        }

        // Counters grow by whole frames, so each phase can run up to one frame over its set time.
        if (currentDelay < delay)
        {
            currentDelay += Time.deltaTime;
        }
        else
        {
            if (currentActiveTime < activeTime)
            {
                currentActiveTime += Time.deltaTime;

                RpcActivate();
            }
            else if(currentSleepTime < sleepTime)
            {
                currentSleepTime += Time.deltaTime;

                RpcSleep();
            }
            else
            {
                // This reset frame sends no RPC. The next frame starts a new active phase; for
                // example, with active 2 and sleep 3, a cycle lasts about 5 s plus a frame.
                currentActiveTime = 0;
                currentSleepTime = 0;
            }
        }
    }

    [ClientRpc]
    public void RpcActivate()
    {
        if (working)
        {
            return;
        }

        SetState(EnemyState.Active);

        sparkles.Play();
        lineRenderer.enabled = true;

        detector.enabled = true;

        working = true;
    }

    [ClientRpc]
    public void RpcSleep()
    {
        if (!working)
        {
            return;
        }

        SetState(EnemyState.Passive);

        sparkles.Stop();
        lineRenderer.enabled = false;

        detector.enabled = false;

        working = false;
    }

    #region UNetVersion
    void UNetVersion()
    {
    }
    #endregion UNetVersion
}
