/*
 * Plays the attack particle each time the DamageDealer found in its children reports that damage
 * was applied; its handler for the detector's target event does nothing.
 */
using UnityEngine;

[RequireComponent(typeof(DetectorBase))]
public class BadHeadParticles : MonoBehaviour
{
    public ParticleSystem attackParticle;
    public ParticleSystem detectedParticle;

    private DetectorBase detector;

    private DamageDealer damageDealer;

    private void Awake()
    {
        detector = GetComponent<DetectorBase>();
        detector.OnTargetDetected += OnTargetDetected;

        damageDealer = this.GetRequiredComponentInChildren<DamageDealer>();
        damageDealer.OnDamageApplied += OnDamageApplied;
    }

    private void OnTargetDetected(GameObject t)
    {
    }

    private void OnDamageApplied()
    {
        attackParticle.Play();
    }
}
