/*
 * Plays the explosion clip at a random pitch from the configured range whenever the DownsideBomb
 * on the same object raises BombExploded.
 */
using UnityEngine;

[RequireComponent(typeof(DownsideBomb))]
public class BombSounds : MonoBehaviour
{
    private DownsideBomb downsideBomb;

    [SerializeField] private AudioClip explosion;
    [SerializeField] private AudioSource soundSource;
    [SerializeField] private RangeFloat pitch;

    private void Awake()
    {
        downsideBomb = GetComponent<DownsideBomb>();

        downsideBomb.BombExploded += DownsideBombOnBombExploded;
    }

    private void Start()
    {
        // Registered as a Sound so the sound volume level and bulk pause reach it; this happens in
        // Start, after the Awake subscription.
        Singleton<SoundManager>.Instance.RegisterAudio(soundSource, AudioType.Sound);
    }

    private void DownsideBombOnBombExploded()
    {
        soundSource.pitch = pitch.randomValue;
        soundSource.PlayOneShot(explosion);
    }
}
