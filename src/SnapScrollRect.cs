using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A scroll rect that moves one content child to the centre of its own rect and reports that child
/// to the SkinsDialog above it.
/// </summary>
public class SnapScrollRect : ScrollRect
{
    public void SetElement(int index)
    {
        var element = (RectTransform)content.GetChild(index);
        var view = (RectTransform)transform;

        // The gap between both centres, taken in world space and brought into the space the content
        // is positioned in. Only the axes this rect scrolls along move.
        Vector3 delta = content.parent.InverseTransformVector(
            view.TransformPoint(view.rect.center) - element.TransformPoint(element.rect.center));

        var position = content.anchoredPosition;
        if (horizontal)
            position.x += delta.x;
        if (vertical)
            position.y += delta.y;
        content.anchoredPosition = position;

        GetComponentInParent<SkinsDialog>().OnSnapChanged(index, element.gameObject);
    }
}
