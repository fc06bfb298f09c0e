/*
 * Gives the attached AudioSource one random pitch between min and max, 0.9 to 1.1 by default. The
 * pitch is picked once in Start, and later plays keep it.
 */
using UnityEngine;

[RequireComponent(typeof(AudioRegister))]
[RequireComponent(typeof(AudioSource))]
public class AudioPitchRandomizer : MonoBehaviour
{
    private AudioSource audioSource;

    public float min = 0.9f;
    public float max = 1.1f;

    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }

    private void Start()
    {
        audioSource.pitch = Random.Range(min, max);
    }
}
