/*
 * Plays one of its two serialized particle systems on request: the trail smoke or the ground
 * smoke.
 */
using UnityEngine;

public class FrogParticles : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem trailSmokeParticle;

    [SerializeField]
    private ParticleSystem groundSmokeParticle;

    public void PlayTrailSmoke()
    {
        trailSmokeParticle.Play();
    }

    public void PlayGroundSmoke()
    {
        groundSmokeParticle.Play();
    }
}
