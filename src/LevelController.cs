using System.Collections;
using MiriZa.SDK.ExEvent;
using UnityEngine;

/// <summary>
/// Loads the player's location. Once the database is ready the main menu starts and the location
/// loads, LoadingScreen.IS_LOADING_NOW set meanwhile: InitByLocation, the map is built,
/// OnFinishInitMap, OnLoad, then OnFinishLoad.
/// </summary>
public class LevelController : Singleton<LevelController>
{
    public static int currentLevel;
    public static int currentMainLevel;

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    [ExEventHandler(typeof(ApplicationEvents.OnFinishInitDB))]
    public void OnFinishInitDB(ApplicationEvents.OnFinishInitDB e)
    {
        ApplicationEvents.OnStartMainMenu.Call();
        StartCoroutine(LoadLocation());
    }

    private IEnumerator LoadLocation()
    {
        LoadingScreen.IS_LOADING_NOW = true;
        Debug.Log("Loading location " + currentLevel);
        ApplicationEvents.InitByLocation.Call();
        yield return null;
        ApplicationEvents.OnFinishInitMap.Call();
        ApplicationEvents.OnLoad.Call();
        LoadingScreen.IS_LOADING_NOW = false;
        ApplicationEvents.OnFinishLoad.Call();
        Debug.Log("Location " + currentLevel + " loaded");
    }
}
