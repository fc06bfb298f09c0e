/*
 * Shows and hides a UI panel by scaling it between zero and full size with DOTween. OnShow and
 * OnHide fire before each animation, and OnShown and OnHided fire after it. The tweens use
 * independent update, so they still run while Time.timeScale is zero. isActive becomes true at the
 * start of Show but only becomes false in HideImmediatly, at the end of the hide tween, so a Show
 * during a hide animation returns without effect.
 */
using DG.Tweening;
using UnityEngine;

public class Dialog : MonoBehaviour
{
    public float animationTime = 0.15f;
    public Ease showEase = Ease.OutSine;
    public Ease hideEase = Ease.InSine;

    public event System.Action OnShow = () => { };
    public event System.Action OnShown = () => { };
    public event System.Action OnHide = () => { };
    public event System.Action OnHided = () => { };

    public bool isActive { get; private set;}

    private Sequence animation;
    public virtual void Show()
    {
        if (isActive)
            return;

        animation.Kill();
        if (!isActive)
        {
            gameObject.SetActive(true);
            transform.localScale = Vector3.zero;
        }

        OnShow();

        isActive = true;
        animation = DOTween.Sequence().Append(transform.DOScale(Vector3.one,animationTime).SetEase(showEase)).AppendCallback(() =>
        {
            OnShown();

        }).SetUpdate(true);
    }
    public virtual void Hide()
    {
        if (!isActive)
            return;

        OnHide();

        // Kills a show tween that is still running, so its OnShown never fires, and the shrink
        // starts from the current scale.
        animation.Kill();
        animation = DOTween.Sequence().Append(transform.DOScale(Vector3.zero, animationTime).SetEase(hideEase)).AppendCallback(() =>
        {
             OnHided();
             HideImmediatly();


        }).SetUpdate(true);

    }
    /// <summary>
    /// Skips the animation and events: clears isActive, collapses the scale and deactivates the
    /// object at once.
    /// </summary>
    public virtual void HideImmediatly()
    {
        isActive = false;
        transform.localScale = Vector3.zero;
        gameObject.SetActive(false);
       
    }

    private void TweenOnShown()
    {
        OnShown();
    }
    private void TweenOnHided()
    {
        OnHided();
        HideImmediatly();
    }
}
