/*
 * Plays enemy one-shot clips on one AudioSource. Detection and miss come from a DetectorBase,
 * Active and Passive state changes from EnemyBase, and death from EnemyHealth. All three are found
 * with GetRequiredComponentInChildren and subscribed in Awake. Any clip field may be left empty,
 * in which case that event is silent.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class EnemySounds : MonoBehaviour
{
    private DetectorBase detector;
    private EnemyHealth health;
    private EnemyBase enemy;

    [SerializeField] private AudioClip activeEnemyState;
    [SerializeField] private AudioClip passiveEnemyState;
    [SerializeField] private AudioClip die;
    [SerializeField] private AudioClip detection;
    [SerializeField] private AudioClip miss;

    private AudioSource soundSource;

    private void Awake()
    {
        detector = this.GetRequiredComponentInChildren<DetectorBase>();
        detector.OnTargetDetected += OnTargetDetected;
        detector.OnTargetMissed += OnTargetMissed;

        enemy = this.GetRequiredComponentInChildren<EnemyBase>();
        enemy.OnStateChanged += OnStateChanged;

        health = this.GetRequiredComponentInChildren<EnemyHealth>();
        health.OnDie += OnDie;

        soundSource = GetComponent<AudioSource>();
    }

    private void Start()
    {
    }

    private void OnStateChanged(EnemyState enemyState)
    {
        switch (enemyState)
        {
            case EnemyState.Active:
                if (activeEnemyState != null)
                {
                    soundSource.PlayOneShot(activeEnemyState);
                }

                break;
            case EnemyState.Passive:
                if (passiveEnemyState != null)
                {
                    soundSource.PlayOneShot(passiveEnemyState);
                }

                break;
            default:
                // Any state other than Active or Passive throws, so a new EnemyState value needs
                // its own case here.
                throw new ArgumentOutOfRangeException(nameof(enemyState), enemyState, null);
        }
    }

    private void OnTargetDetected(GameObject g)
    {
        // The detected or missed GameObject is not used; every target triggers the same clip.
        if (detection != null)
        {
            soundSource.PlayOneShot(detection);
        }
    }

    private void OnTargetMissed(GameObject g)
    {
        if (miss != null)
        {
            soundSource.PlayOneShot(miss);
        }
    }

    private void OnDie()
    {
        if (die != null)
        {
            soundSource.PlayOneShot(die);
        }
    }
}
