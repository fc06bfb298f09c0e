/*
 * Central registry of Audio wrappers keyed by id, with four levels (overall, music, sounds, UI
 * sounds) that each Audio multiplies into its source volume. Setting any level re-applies volumes
 * to every registered entry. The registry is emptied on each active scene change. Entries whose
 * AudioSource was destroyed are dropped whenever volumes are re-applied, which includes the start
 * of each bulk stop, pause or resume. The dictionary is created in Awake, so registering before
 * that fails.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SoundManager : Singleton<SoundManager>
{
    private Dictionary<int, Audio> audios;

    private float vol = 1f;
    private float musicVol = 1f;
    private float soundsVol = 1f;
    private float UISoundsVol = 1f;

    /// <summary>
    /// Setters do not clamp; overall 0.5 with music 0.5 gives music sources 0.25 of their base
    /// volume.
    /// </summary>
    public float globalVolume
    {
        get => vol;
        set
        {
            vol = value;
            UpdateAudios();
        }
    }

    public float globalMusicVolume
    {
        get => musicVol;
        set
        {
            musicVol = value;
            UpdateAudios();
        }
    }

    public float globalSoundsVolume
    {
        get => soundsVol;
        set
        {
            soundsVol = value;
            UpdateAudios();
        }
    }

    public float globalUISoundsVolume
    {
        get => UISoundsVol;
        set
        {
            UISoundsVol = value;
            UpdateAudios();
        }
    }

    private void Awake()
    {
        SceneManager.activeSceneChanged += OnActiveSceneChanged;

        Init();
    }

    private void OnActiveSceneChanged(Scene last, Scene next)
    {
        // The id counter in Audio is not reset here, so ids issued in the new scene never collide
        // with old ones.
        audios.Clear();
    }

    private void UpdateAudios()
    {
        // Keys are copied first because removing from a dictionary while enumerating it would
        // throw.
        var audioIds = new List<int>(audios.Keys);


        foreach (var audioId in audioIds)
        {
            var audio = audios[audioId];
            // Unity's overloaded equality treats a destroyed AudioSource as null, so destroyed
            // sources are caught here.
            if (audio.audioSource == null)
            {
                audios.Remove(audioId);

                continue;
            }

            audio.Update();
        }
    }

    private void Init()
    {
        audios = new Dictionary<int, Audio>();
    }

    public int RegisterAudio(AudioSource source, AudioType audioType)
    {
        var audio = new Audio(audioType, source);

        // Ids come from Audio's ever-rising static counter, so Add never meets a duplicate key;
        // registering the same source twice creates two entries.
        audios.Add(audio.audioID, audio);

        return audio.audioID;
    }

    public void UnregisterAudio(int audioID)
    {
        // Unknown ids are ignored rather than throwing.
        if (audios.ContainsKey(audioID)) audios.Remove(audioID);
    }


    public Audio GetAudio(int audioID)
    {
        if (audios.ContainsKey(audioID)) return audios[audioID];

        // Unknown ids, including those cleared by a scene change, give null.
        return null;
    }


    public void StopAll()
    {
        UpdateAudios();

        foreach (var value in audios.Values)
        {
            value.Stop();
        }
    }

    public void StopAll(AudioType type)
    {
        UpdateAudios();

        foreach (var value in audios.Values)
        {
            if (value.type == type) value.Stop();
        }
    }

    public void PauseAll()
    {
        UpdateAudios();

        foreach (var value in audios.Values)
        {
            value.Pause();
        }
    }

    public void PauseAll(AudioType type)
    {
        UpdateAudios();

        foreach (var value in audios.Values)
        {
            // Only entries of the given type are paused, so PauseAll(AudioType.Sound) leaves music
            // playing.
            if (value.type == type) value.Pause();
        }
    }

    public void ResumeAll()
    {
        UpdateAudios();

        foreach (var value in audios.Values)
        {
            value.Resume();
        }
    }

    public void ResumeAll(AudioType type)
    {
        UpdateAudios();

        foreach (var value in audios.Values)
        {
            if (value.type == type) value.Resume();
        }
    }
}
