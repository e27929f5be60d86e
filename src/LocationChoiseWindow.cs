using UnityEngine;

/// <summary>
/// The window to choose a location. It is not one of the game's AbstractWindows, as it opens over
/// other windows and in the start scenes too; it reports itself shown and hidden (UIEvents), so
/// the back key closes it.
/// </summary>
public class LocationChoiseWindow : Singleton<LocationChoiseWindow>, IWindow
{
    protected override void Awake()
    {
        base.Awake();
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
