/*
 * UI element that jumps to a random spot within 3 world units of its Awake position whenever the
 * pointer enters it. ResetPosition restores its original anchored position.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public partial class EntranceEasyButton : MonoBehaviour, IPointerEnterHandler {

    Vector3 position;
    Vector2 anchoredPosition;

    void Awake()
    {
        position = transform.position;
        anchoredPosition = ((RectTransform)transform).anchoredPosition;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // The offset is taken from the saved position, not the current one, so repeated jumps
        // never drift beyond 3 units.
        transform.position = position + (Vector3)Random.insideUnitCircle * 3;
    }

    public void ResetPosition()
    {
        ((RectTransform)transform).anchoredPosition = anchoredPosition;
    }
}
