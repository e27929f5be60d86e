using UnityEngine;

/// <summary>
/// The screen's safe area (clear of notches and rounded corners) as insets in pixels, and the
/// scale from screen pixels to a UI object's canvas units.
/// </summary>
public static class SafeArea
{
    public static RectOffset GetSafeArea()
    {
        Rect area = Screen.safeArea;
        return new RectOffset(
            (int)area.x,
            (int)(Screen.width - area.x - area.width),
            (int)(Screen.height - area.y - area.height),
            (int)area.y);
    }

    /// <summary>
    /// The height of the object's canvas in canvas units for one screen pixel.
    /// </summary>
    public static float GetScaleY(GameObject go)
    {
        Canvas canvas = go.GetComponentInParent<Canvas>();
        return ((RectTransform)canvas.transform).rect.height / Screen.height;
    }
}
