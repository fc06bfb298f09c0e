/*
 * Fires bullets on the server at a fixed velocity whenever a target is detected and the launcher
 * is ready. Detection drives signal.Detection, while signal.Miss follows each launcher reload
 * rather than the loss of the target.
 */
using UnityEngine;
using UnityEngine.Networking;

public partial class StaticParticleTurret : NetworkBehaviour
{
    protected DetectorBase detector;
    protected Signal signal;

    protected BulletLauncher bulletLauncher;

    [SerializeField]
    private Vector2 bulletVelocity;

    void Awake()
    {
        detector = GetComponent<DetectorBase>();
        bulletLauncher = this.GetRequiredComponentInChildren<BulletLauncher>();
        signal = this.GetRequiredComponentInChildren<Signal>();
    }

    void Start()
    {
        detector.OnTargetDetected += OnTargetDetected;
        detector.OnTargetMissed += OnTargetMissed;

        bulletLauncher.OnLauncherReloaded += OnLauncherReloaded;
    }

    [ServerCallback]
    void FixedUpdate()
    {
        if (!NetworkServer.active)
        {
            return;
        }

        if (detector.detected && bulletLauncher.isReady)
        {
            var o = bulletLauncher.Launch();
            // The velocity is set in world space from the serialized value and is not mirrored by
            // the turret's orientation.
            o.GetComponent<Rigidbody2D>().velocity = bulletVelocity;
        }
    }

    void OnLauncherReloaded()
    {
        signal.Miss();
    }

    void OnTargetDetected(GameObject o)
    {
        signal.Detection();
    }

    /// <summary>
    /// Intentionally has no effect, because the miss signal comes from OnLauncherReloaded instead.
    /// </summary>
    void OnTargetMissed(GameObject o)
    {
    }

    #region UNetVersion
    void UNetVersion()
    {
    }
    #endregion UNetVersion
}
