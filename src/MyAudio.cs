/*
 * Plays an enter clip and an exit clip on 2D contacts, each at a fresh random pitch from the pitch
 * range. isTrigger selects the callbacks that react: collision callbacks when false, trigger
 * callbacks when true, so one instance never answers both. A missing clip silences that edge.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class MyAudio : MonoBehaviour
{
    public bool isTrigger;

    public AudioClip enter;
    public AudioClip exit;

    public RangeFloat pitch;

    private AudioSource audioSource;

    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        if (isTrigger) return;

        if (enter == null) return;

        // The pitch is set on the source itself, so it also applies to anything else the source
        // plays afterwards.
        audioSource.pitch = pitch.randomValue;
        audioSource.PlayOneShot(enter);
    }

    private void OnCollisionExit2D(Collision2D other)
    {
        if (isTrigger) return;

        if (exit == null) return;

        audioSource.pitch = pitch.randomValue;
        audioSource.PlayOneShot(exit);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (!isTrigger) return;

        if (enter == null) return;

        audioSource.pitch = pitch.randomValue;
        audioSource.PlayOneShot(enter);
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (!isTrigger) return;

        if (exit == null) return;

        audioSource.pitch = pitch.randomValue;
        audioSource.PlayOneShot(exit);
    }
}
