/*
 * Ties a laser's sounds to its enemy's state. Entering Active plays the start clip once and starts
 * the source's assigned clip. Entering Passive stops that clip and plays the start clip again.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class LaserSounds : MonoBehaviour
{
    private EnemyBase enemy;

    [SerializeField] private AudioClip laserStart;

    private AudioSource soundSource;

    private void Awake()
    {
        soundSource = GetComponent<AudioSource>();
        enemy = this.GetRequiredComponentInChildren<EnemyBase>();
        enemy.OnStateChanged += OnStateChanged;
    }

    private void OnStateChanged(EnemyState enemyState)
    {
        // Other states play nothing and do not throw.
        switch (enemyState)
        {
            case EnemyState.Active:
                soundSource.PlayOneShot(laserStart);
                soundSource.Play();

                break;
            case EnemyState.Passive:
                soundSource.Stop();
                soundSource.PlayOneShot(laserStart);

                break;
        }
    }
}
