using System.Collections;
using UnityEngine;

public static class AnimationExtensions
{
    /// <summary>
    /// Plays the clip. Without time scale the coroutine lasts the clip's length in unscaled time,
    /// so it also ends while Time.timeScale is 0.
    /// </summary>
    public static IEnumerator Play(this Animation animation, string clip, bool useTimeScale)
    {
        animation.Play(clip);

        if (useTimeScale)
            yield break;

        float length = animation.GetClip(clip).length;
        float time = 0f;

        while (time < length)
        {
            yield return null;
            time += Time.unscaledDeltaTime;
        }
    }
}
