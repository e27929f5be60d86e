using System;
using MiriZa.SDK.ExEvent;
using UnityEngine;

/// <summary>
/// The light round the dog underground: its radius is the value of the light upgrade (Upgrader,
/// saved under key 5), and mainShadow is the darkness beyond it. The darkness is put away while a
/// full-screen window is open.
/// </summary>
public class LightController : Singleton<LightController>
{
    private const int UPGRADE_KEY = 5;

    public UpgradeBehaviour Upgrader;
    public GameObject mainShadow;

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    [ExEventHandler(typeof(ApplicationEvents.OnFinishInitDB))]
    public void OnFinishInitDB(ApplicationEvents.OnFinishInitDB e)
    {
        Upgrader.Load(UPGRADE_KEY);
    }

    /// <summary>The radius of the light, in cells.</summary>
    public float GetFactRad()
    {
        return Upgrader.GetMaxValue();
    }

    public void VisibleMainShadow(bool visible)
    {
        mainShadow.SetActive(visible);
    }

    /// <summary>Clears the darkness for a window, then lets it show.</summary>
    public void ShowCollectionWindow(Action onShown)
    {
        VisibleMainShadow(false);
        onShown();
    }

    /// <summary>Brings the darkness back once a window has closed, then lets it finish.</summary>
    public void HideCollectionWindow(Action onHidden)
    {
        VisibleMainShadow(true);
        onHidden();
    }
}
