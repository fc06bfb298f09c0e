// Stand-in for UnityEngine's audio types: sources keep their state and the clips they played, nothing sounds; not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        AudioClip() { }

        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        /// <summary>
        /// The stream flag is ignored and the clip holds no sample buffer, unlike Unity's Create,
        /// whose clip holds data for SetData.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
    }

    public sealed class AudioListener : Behaviour
    {
    }

    // Playback is measured in unscaled time: Play runs the clip for its length (forever when looping),
    // a one-shot for its own length; Pause holds both, Stop ends both.
    public sealed class AudioSource : Behaviour
    {
        float vol = 1f;
        [NonSerialized] bool playing, paused;
        [NonSerialized] float start, oneShotEnd, pausedAt;

        // Host-side: every clip handed to Play or PlayOneShot, in order.
        [NonSerialized] public readonly List<AudioClip> playedClips = new List<AudioClip>();

        public AudioClip clip { get; set; }
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;

        public float volume
        {
            get => vol;
            set => vol = Mathf.Clamp01(value);
        }

        /// <summary>
        /// Pitch never scales playback time here, so a clip ends after its length at any pitch,
        /// unlike Unity.
        /// </summary>
        float now => paused ? pausedAt : Time.unscaledTime;

        bool clipRunning => playing && clip != null && (loop || now - start < clip.length);

        public bool isPlaying => !paused && isActiveAndEnabled && (clipRunning || now < oneShotEnd);

        public float time
        {
            get => !clipRunning ? 0f : loop && clip.length > 0 ? (now - start) % clip.length : now - start;
            set => start = now - value;
        }

        public void Play()
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            playing = clip != null;
            paused = false;
            start = Time.unscaledTime;
            if (clip != null)
                playedClips.Add(clip);
        }

        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);

        /// <summary>
        /// volumeScale is ignored.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null || !isActiveAndEnabled)
                return;
            oneShotEnd = Math.Max(oneShotEnd, now + clip.length);
            playedClips.Add(clip);
        }

        public void Stop()
        {
            playing = paused = false;
            oneShotEnd = 0f;
        }

        public void Pause()
        {
            if (paused)
                return;
            pausedAt = Time.unscaledTime;
            paused = true;
        }

        public void UnPause()
        {
            if (!paused)
                return;
            float held = Time.unscaledTime - pausedAt;
            start += held;
            oneShotEnd += held;
            paused = false;
        }
    }
}
