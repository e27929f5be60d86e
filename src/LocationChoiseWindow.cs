using UnityEngine;

/// <summary>
/// The window to choose a location. It is not one of the game's AbstractWindows, as it opens over
/// other windows and in the start scenes too; it reports itself shown and hidden (UIEvents), so
/// the back key closes it. The instance is set on construction, as it is reached while hidden.
/// </summary>
public class LocationChoiseWindow : Singleton<LocationChoiseWindow>, IWindow
{
    public LocationChoiseWindow()
    {
        Instance = this;
    }

    public void Show()
    {
        if (gameObject.activeSelf)
        {
            return;
        }
        gameObject.SetActive(true);
        UIEvents.OnWindowShow.Call(this);
    }

    public void Hide()
    {
        if (!gameObject.activeSelf)
        {
            return;
        }
        gameObject.SetActive(false);
        UIEvents.OnWindowHide.Call(this);
    }
}
