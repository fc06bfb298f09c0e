/*
 * Pops a world panel in and out with scale tweens and points the scene's CameraFollow at it while
 * it is open. Show saves the camera's previous target and offset, and Hide puts them back, so Show
 * must precede Hide for the restore to have values. These tweens run on scaled time, unlike
 * Dialog's.
 */
using DG.Tweening;
using UnityEngine;

public partial class FloatingPanel : MonoBehaviour {

    [SerializeField] bool minimizeOnStart = true;
    [SerializeField] float offsetY;
    Transform lastTarget;
    Vector3 lastOffset;

    public event System.Action OnShow = () => { };
    public event System.Action OnShowed = () => { };
    public event System.Action OnHide = () => { };
    public event System.Action OnHided = () => { };
    // Use this for initialization
    void Start () {

        // Starts collapsed, so the first Show grows the panel from nothing.
        if (minimizeOnStart)
            transform.localScale = Vector3.zero;
	}
	
    public void Show()
    {
        OnShow();
        gameObject.SetActive(true);
        DOTween.Sequence().Append(transform.DOScale(Vector3.one, 0.15f)).AppendCallback(() => OnShowed());
        // The camera target and offset are saved here for Hide to restore, unless the camera
        // already follows this panel (a second Show before Hide).
        if (SceneSingleton<CameraFollow>.sceneInstance.target != transform)
        {
            lastTarget = SceneSingleton<CameraFollow>.sceneInstance.target;
            lastOffset = SceneSingleton<CameraFollow>.sceneInstance.offset;
        }
        SceneSingleton<CameraFollow>.sceneInstance.SetTarget(transform);
        // Only the offset's y changes; x and z keep the camera's current values.
        SceneSingleton<CameraFollow>.sceneInstance.offset.y = offsetY;
    }

    public void Hide()
    {
        OnHide();
        DOTween.Sequence().Append(transform.DOScale(Vector3.zero, 0.15f)).AppendCallback(() =>
        {
            OnHided();
            gameObject.SetActive(false);
        });
        // The camera is restored immediately, not after the shrink tween ends.
        SceneSingleton<CameraFollow>.sceneInstance.offset = lastOffset;
        SceneSingleton<CameraFollow>.sceneInstance.SetTarget(lastTarget);
    }

    private void TweenOnShowed()
    {
        OnShowed();
    }

    private void TweenOnHeded()
    {
        OnHided();
        gameObject.SetActive(false);
    }
}
