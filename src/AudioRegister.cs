/*
 * Registers the attached AudioSource with the SoundManager under the chosen category in Start, so
 * the global volume levels and bulk pause apply to it.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AudioRegister : MonoBehaviour
{
    public AudioType audioType;

    private AudioSource audioSource;

    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }

    private void Start()
    {
        Singleton<SoundManager>.Instance.RegisterAudio(audioSource, audioType);
    }
}
