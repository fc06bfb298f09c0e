/*
 * Wraps one AudioSource with its own base volume and a category. The volume actually applied is
 * the base volume times the category's global level times the overall global level, both read from
 * the SoundManager singleton. Each instance takes a unique id from a static counter, and the
 * playing and paused flags track calls made through this wrapper.
 */
using UnityEngine;

public class Audio
{
    private float volume;

    /// <summary>
    /// Shared by all instances and never reset, so ids keep rising for the life of the process,
    /// even after the manager clears its registry.
    /// </summary>
    private static int audioCounter;

    public AudioType audioType;

    public Audio(AudioType type, AudioSource source)
    {
        audioID = audioCounter;
        audioCounter++;

        audioType = type;
        audioSource = source;
        // The source's current volume becomes the base level, so a source set to 0.5 in the editor
        // keeps that as its own share.
        volume = source.volume;

        playing = source.isPlaying;

        paused = false;

        // Applies the global levels at once, so the source does not keep its raw volume until the
        // next global change.
        Update();
    }

    public AudioType type => audioType;

    public int audioID { get; private set; }

    public AudioSource audioSource { get; private set; }

    public bool playing { get; set; }

    public bool paused { get; private set; }

    public void Play()
    {
        audioSource.Play();
        playing = true;
    }

    public void Stop()
    {
        audioSource.Stop();
        playing = false;
    }

    public void Pause()
    {
        audioSource.Pause();
        paused = true;
    }

    public void Resume()
    {
        audioSource.UnPause();
        paused = false;
    }

    public void SetVolume(float vol)
    {
        // Clamped to 0..1, so 1.4 becomes 1; with music level 0.5 and overall 0.8, a music source
        // then gets 1 × 0.5 × 0.8 = 0.4.
        volume = Mathf.Clamp01(vol);

        Update();
    }

    public void Update()
    {
        // An AudioType other than these three leaves the source volume unchanged.
        switch (audioType)
        {
            case AudioType.Music:
                audioSource.volume = volume
                                     * Singleton<SoundManager>.Instance.globalMusicVolume
                                     * Singleton<SoundManager>.Instance.globalVolume;
                break;
            case AudioType.Sound:
                audioSource.volume = volume
                                     * Singleton<SoundManager>.Instance.globalSoundsVolume
                                     * Singleton<SoundManager>.Instance.globalVolume;
                break;
            case AudioType.UISound:
                audioSource.volume = volume
                                     * Singleton<SoundManager>.Instance.globalUISoundsVolume
                                     * Singleton<SoundManager>.Instance.globalVolume;
                break;
        }
    }
}
