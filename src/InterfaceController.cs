using System;
using System.Collections.Generic;
using System.Reflection;
using MiriZa.SDK.ExEvent;
using UnityEngine;
using Valdavio;

/// <summary>
/// The hub of the game screen's interface. It keeps the windows registered as opened (the last
/// one is on top), hides the background elements (the down panel) behind windows, holds the
/// shared screens (award screen, alert, hint text, screen arrow) and the settings of each world
/// button type.
/// </summary>
public class InterfaceController : EventBehaviour
{
    public static InterfaceController instance;

    public Transform trashUITransform;
    public Canvas mainUiCanvas;
    public GameObject downPanel;
    public GameObject bowCloud;

    public RollAwardScreen awardScreen;
    public UniversalAlertWindow UniversalAlertWindow;
    public TutorialText tutorialText;
    public IngameTutorialScreenArrow screenArrow;

    public WorldButtonSettings[] worldButtonSettings = new WorldButtonSettings[0];

    private readonly List<GameObject> openedWindows = new List<GameObject>();

    public static Camera MainCamera
    {
        get { return Camera.main; }
    }

    protected override void Awake()
    {
        base.Awake();
        instance = this;
    }

    /// <summary>
    /// A WindowOpener asks for a window by the name of its class, under which the window is
    /// registered as its Instance; it is shown through its own Show. An unknown name opens nothing.
    /// </summary>
    [ExEventHandler(typeof(UIEvents.ShowWindow))]
    public void OnShowWindow(UIEvents.ShowWindow e)
    {
        Type type = Type.GetType(e.window);
        PropertyInfo property = type == null ? null : type.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
        IWindow window = property == null ? null : property.GetValue(null, null) as IWindow;
        if (window != null)
            window.Show();
    }

    public void RegisterOpenedValue(GameObject window, bool opened)
    {
        openedWindows.Remove(window);
        if (opened)
        {
            openedWindows.Add(window);
        }
    }

    public bool IsAnyWindowsOpened()
    {
        return GetAnyWindowOpen() != null;
    }

    /// <summary>
    /// The window registered last, or null; destroyed windows are dropped.
    /// </summary>
    public GameObject GetAnyWindowOpen()
    {
        openedWindows.RemoveAll(window => window == null);
        return openedWindows.Count > 0 ? openedWindows[openedWindows.Count - 1] : null;
    }

    /// <summary>
    /// Shows or hides the down panel; a screen without one has nothing to do.
    /// </summary>
    public void DownPanelShow(bool show)
    {
        if (downPanel != null)
            downPanel.SetActive(show);
    }

    /// <summary>
    /// Hides the game screen's elements behind a window (the down panel), or shows them again;
    /// a window forced closed shows the down panel itself.
    /// </summary>
    public void SetActiveBackGroundElements(bool value, Action onComplete = null)
    {
        DownPanelShow(value);
        if (onComplete != null)
        {
            onComplete();
        }
    }

    /// <summary>
    /// A window has been placed in the interface.
    /// </summary>
    public void OnShow(WindowType type, GameObject window)
    {
        if (type == WindowType.FULLSCREEN)
        {
            DownPanelShow(false);
        }
    }

    /// <summary>
    /// A window has been taken out of the interface.
    /// </summary>
    public void OnHide(WindowType type, GameObject window)
    {
        if (type == WindowType.FULLSCREEN)
        {
            DownPanelShow(true);
        }
    }

    public void ShowBowCloud()
    {
        bowCloud.SetActive(true);
    }

    public void HideBowCloud()
    {
        bowCloud.SetActive(false);
    }

    /// <summary>
    /// The settings of the type, or null when the type has none.
    /// </summary>
    public WorldButtonSettings GetSettingsForType(WorldButtonsTypes type)
    {
        foreach (WorldButtonSettings settings in worldButtonSettings)
        {
            if (settings.type == type)
            {
                return settings;
            }
        }
        return null;
    }

    public void DisableWorldButton(WorldButton button)
    {
        button.gameObject.SetActive(false);
    }
}
