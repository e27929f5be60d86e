using UnityEngine;

/// <summary>
/// The scale at which this UI element fits in its parent: 1 when it fits, less when the parent is
/// narrower or lower than the element.
/// </summary>
public class UIScale : MonoBehaviour
{
    public float GetScale()
    {
        Rect own = ((RectTransform)transform).rect;
        Rect parent = ((RectTransform)transform.parent).rect;
        return Mathf.Min(1f, Mathf.Min(parent.width / own.width, parent.height / own.height));
    }
}
