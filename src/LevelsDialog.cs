/*
 * Broadcasts OnUIUpdated each time it is shown, scrolls to the top after the show animation, and
 * freezes scrolling while hiding.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelsDialog : Dialog
{
    [SerializeField] ScrollRect scrollRect;

    void Awake()
    {
        OnShown += OnDialogShown;
        OnHide += OnDialogHide;
    }

    void OnEnable()
    {
        Messenger.Invoke(Events.OnUIUpdated);
    }

    void OnDialogShown()
    {
        // A value of 1 is the top in normalized vertical position.
        scrollRect.verticalNormalizedPosition = 1;
        scrollRect.enabled = true;
    }

    void OnDialogHide()
    {
        scrollRect.enabled = false;
    }
}
