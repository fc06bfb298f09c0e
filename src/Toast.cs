/*
 * Short-lived message dialog used through static Show calls on its singleton instance. Showing
 * kills any toast still visible and sets the text. It then runs a DOTween sequence that shows,
 * waits, and hides. With no duration given, the display time is 0.5 seconds plus 0.15 per
 * character.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Toast : DialogSingleton<Toast>
{
    public UnityEngine.UI.Text toastText;

    private Sequence currentSequence;

    private float fixedTime = 0.5f;
    private float symbolTime = 0.15f;
    private float showTime = 0.1f;

    private void Awake()
    {
        SceneManager.activeSceneChanged += ActiveSceneChanged;
        
        // Moved under the dialog system's transform as first sibling, so later sibling dialogs
        // draw on top of it.
        gameObject.transform.SetParent(DialogSystem.Instance.transform, false);
        gameObject.transform.SetAsFirstSibling();
    }

    public void ActiveSceneChanged(Scene last, Scene next)
    {
        // A visible toast is closed at once and its sequence killed, so its pending Hide does not
        // fire in the new scene.
        if (isActive)
        {
            currentSequence.Kill();
            HideImmediatly();
        }
    }

    public void InternalShow(string text, float duration)
    {
        if (isActive)
        {
            currentSequence.Kill();
            HideImmediatly();
        }

        toastText.text = text;

        // Unlike DialogPanel, this sequence uses scaled time, so a toast shown at time scale 0
        // does not count down until time resumes.
        currentSequence = DOTween.Sequence()
            .AppendCallback(Show)
            .AppendInterval(duration)
            .AppendCallback(Hide);
    }

    public void InternalShow(string text)
    {
        // "Saved" has 5 characters, so it shows for 0.5 + 5 × 0.15 = 1.25 seconds.
        InternalShow(text, fixedTime + text.Length * symbolTime);
    }

    public static void Show(string text)
    {
        Instance.InternalShow(text);
    }

    public static void Show(string text, float duration)
    {
        Instance.InternalShow(text, duration);
    }
}
