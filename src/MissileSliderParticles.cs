/*
 * Plays its serialized ground smoke particle system on request.
 */
using UnityEngine;

public class MissileSliderParticles : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem groundSmokeParticle;

    public void PlayGroundSmoke()
    {
        groundSmokeParticle.Play();
    }
}
