/*
 * Spawns a networked bullet from the prefab at this transform's position and rotation, then blocks
 * launches for reloadTime seconds. Launch returns null on clients or while reloading. Reload
 * clears canLaunch, waits, raises OnLauncherReloaded and then allows launching again.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;
using System;

public partial class BulletLauncher : NetworkBehaviour
{
    /// <summary>
    /// Both events start with empty delegates, so they can be raised without a null check.
    /// </summary>
    public event Action OnLaunch = () => { };
    public event Action OnLauncherReloaded = () => { };

    [SerializeField]
    private GameObject bulletPrefab;

    [SerializeField]
    private float reloadTime = 3f;

    private bool canLaunch = true;
    public bool isReady
    {
        get
        {
            return canLaunch;
        }
    }

    public GameObject Launch()
    {
        if(!isServer)
        {
            return null;
        }

        if(!canLaunch)
        {
            return null;
        }

        var bullet = Instantiate(bulletPrefab, transform.position, transform.rotation, Root.transform);
        NetworkServer.Spawn(bullet);
        OnLaunch();
        
        StartCoroutine("Reload", reloadTime);

        return bullet;
    }

    private IEnumerator Reload(float time)
    {        
        canLaunch = false;

        yield return new WaitForSeconds(time);
        OnLauncherReloaded();

        canLaunch = true;
    }
}
