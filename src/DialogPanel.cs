/*
 * Animates a dialog in and out. Show activates the object and scales the dialog from zero to one;
 * Hide scales it to zero and then deactivates the object, each over 0.25 seconds. Each direction
 * raises an event before and after. One sequence is kept in observer and killed before the next
 * starts, so a Hide during Show's animation replaces it. SetUpdate(true) ignores time scale, so
 * panels animate while the game is paused at time scale 0.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class DialogPanel : MonoBehaviour
{
    [SerializeField] private Transform dialog;

    [SerializeField] private bool minimizeOnStart = true;

    /// <summary>
    /// Each event starts with an empty handler, so it can be invoked without a null check.
    /// </summary>
    public event Action OnShow = () => { };
    public event Action OnShowed = () => { };
    public event Action OnHide = () => { };
    public event Action OnHided = () => { };

    public Sequence observer;

    private void Start()
    {
        if (minimizeOnStart)
        {
            dialog.localScale = Vector3.zero;
            gameObject.SetActive(false);
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
        dialog.localScale = Vector3.zero;

        OnShow();

        observer.Kill();

        observer = DOTween.Sequence()
            .Append(dialog.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack))
            .AppendCallback(() => { OnShowed(); })
            .SetUpdate(true);
    }

    public void Hide()
    {
        OnHide();

        observer.Kill();

        observer = DOTween.Sequence()
            .Append(dialog.DOScale(Vector3.zero, 0.25f).SetEase(Ease.InBack))
            .AppendCallback(() =>
            {
                OnHided();
                gameObject.SetActive(false);
            })
            .SetUpdate(true);
    }
}
