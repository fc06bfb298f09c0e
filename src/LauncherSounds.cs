/*
 * Plays shot and reload clips for a BulletLauncher found in children, each after its own delay
 * (0.1 seconds by default).
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class LauncherSounds : MonoBehaviour
{
    [SerializeField] private AudioClip shot;
    [SerializeField] private AudioClip reload;
    [SerializeField] private float shootDelay = 0.1f;
    [SerializeField] private float reloadDelay = 0.1f;

    private AudioSource soundSource;

    private BulletLauncher launcher;

    private void Awake()
    {
        launcher = this.GetRequiredComponentInChildren<BulletLauncher>();
        launcher.OnLaunch += LauncherOnLaunch;
        launcher.OnLauncherReloaded += LauncherOnOnLauncherReloaded;

        soundSource = GetComponent<AudioSource>();
    }

    private void LauncherOnLaunch()
    {
        // A missing clip skips scheduling entirely, so no coroutine is started.
        if (shot != null)
        {
            StartCoroutine(PlayOneShotDelayed(shot, shootDelay));
        }
    }

    private void LauncherOnOnLauncherReloaded()
    {
        if (reload != null)
        {
            StartCoroutine(PlayOneShotDelayed(reload, reloadDelay));
        }
    }


    /// <summary>
    /// WaitForSeconds uses scaled time, so at time scale 0 the sound waits until the game resumes.
    /// Each event starts its own coroutine, so rapid shots overlap rather than replace each other.
    /// Deactivating the object stops any pending sounds.
    /// </summary>
    private IEnumerator PlayOneShotDelayed(AudioClip audioClip, float delay)
    {
        yield return new WaitForSeconds(delay);

        soundSource.PlayOneShot(audioClip);
    }
}
