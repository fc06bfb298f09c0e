/*
 * Fires by playing a particle system, then refuses further shots for reloadTime seconds. It raises
 * OnLauncherShoot on each shot and OnLauncherReloaded when it is ready again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ParticleLauncher : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem bulletParticle;

    public event Action OnLauncherShoot = () => { };
    public event Action OnLauncherReloaded = () => { };

    [SerializeField]
    public float reloadTime = 3f;

    private bool canLaunch = true;
    public bool isReady
    {
        get
        {
            return canLaunch;
        }
    }

    private void OnEnable()
    {
        // Readiness is reset here because disabling the object stops the Reload coroutine before
        // it can set canLaunch back.
        canLaunch = true;
    }

    public void Launch()
    {
        if (!canLaunch)
        {
            return;
        }

        bulletParticle.Play();
        OnLauncherShoot();

        StartCoroutine("Reload", reloadTime);
    }

    private IEnumerator Reload(float time)
    {
        canLaunch = false;

        yield return new WaitForSeconds(time);
        OnLauncherReloaded();

        canLaunch = true;
    }
}
