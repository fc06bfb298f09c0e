/*
 * Turns touches on this RectTransform into presses of a CnControls virtual button named
 * ButtonName. OnEnable creates and registers the button before Start and Update run, and OnDisable
 * unregisters it. The same instance is reused across re-enables.
 */
using UnityEngine;
using CnControls;

[RequireComponent(typeof(RectTransform))]
public class MyInput : MonoBehaviour {

    public string ButtonName = "Jump";
    RectTransform rectTransform;
    VirtualButton _virtualButton;

    void Start()
    {
        rectTransform = (RectTransform)transform;
    }

	void Update () {

        bool contains = false;

        for (int t = 0; t < Input.touchCount; t++)
        {
            Touch touch = Input.GetTouch(t);
            // The touch's screen point goes through Camera.main to world space, then into this
            // rect's local space for the Contains test.
            var posWorld = Camera.main.ScreenToWorldPoint(touch.position);
            var posLocal = rectTransform.InverseTransformPoint(posWorld);
            if (rectTransform.rect.Contains(posLocal))
            {
                contains = true;
                if (!_virtualButton.IsPressed)
                {
                    _virtualButton.Press();
                }
                // A touch lifting inside the rect counts as outside, so the release below happens
                // in the same frame.
                if (touch.phase == TouchPhase.Ended)
                {
                    contains = false;
                }
                // Only the first touch inside the rect is read; later touches are skipped.
                break;
            }
        }

        // Releases when no touch is over the button, for example when the finger slid off or
        // nothing touches the screen.
        if (!contains && _virtualButton.IsPressed)
        {
            _virtualButton.Release();
        }
	}

    void OnEnable()
    {
        _virtualButton = _virtualButton ?? new VirtualButton(ButtonName);
        CnInputManager.RegisterVirtualButton(_virtualButton);
    }

    void OnDisable()
    {
        CnInputManager.UnregisterVirtualButton(_virtualButton);
    }
}
