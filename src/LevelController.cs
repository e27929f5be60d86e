using System.Collections;
using MiriZa.SDK.ExEvent;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads the player's location. Once the database is ready the main menu starts and the location
/// of the saved level loads, LoadingScreen.IS_LOADING_NOW set from the scene's load: InitByLocation, the map
/// is built (MapController), OnFinishInitMap, OnLoad, then OnFinishLoad. GoToLocation saves
/// another level and loads the scene "Main" again, which loads that level the same way. Level -1
/// is the tutorial.
/// </summary>
public class LevelController : Singleton<LevelController>
{
    const string LEVEL_KEY = "LevelController_level";

    public static int currentLevel;
    public static int currentMainLevel;
    public static UniLocationData currentMainUniLocationData;
    public static AbstractLocationData currentLevelData;

    /// <summary>
    /// The main locations, by level number.
    /// </summary>
    public UniLocationData[] locations = new UniLocationData[0];

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
        LoadingScreen.IS_LOADING_NOW = true;
    }

    public static bool ISTutorialStarted()
    {
        return currentLevel == -1;
    }

    [ExEventHandler(typeof(ApplicationEvents.OnFinishInitDB))]
    public void OnFinishInitDB(ApplicationEvents.OnFinishInitDB e)
    {
        currentLevel = currentMainLevel = PlayerPrefs.GetInt(LEVEL_KEY, currentLevel);
        ApplicationEvents.OnStartMainMenu.Call();
        StartCoroutine(LoadLocation());
    }

    /// <summary>
    /// Goes to the level entry.index; nothing while a location is loading.
    /// </summary>
    public void GoToLocation(NextLocationEntry entry)
    {
        if (LoadingScreen.IS_LOADING_NOW)
            return;
        currentLevel = currentMainLevel = entry.index;
        PlayerPrefs.SetInt(LEVEL_KEY, entry.index);
        PlayerPrefs.Save();
        SceneManager.LoadScene("Main");
    }

    /// <summary>
    /// The load waits a frame, so the scene's objects have started first.
    /// </summary>
    private IEnumerator LoadLocation()
    {
        yield return null;
        Debug.Log("Loading location " + currentLevel);
        currentMainUniLocationData = currentMainLevel >= 0 && currentMainLevel < locations.Length ? locations[currentMainLevel] : null;
        currentLevelData = currentMainUniLocationData != null ? currentMainUniLocationData.location : null;
        ApplicationEvents.InitByLocation.Call();
        yield return null;
        if (currentLevelData != null)
            yield return Singleton<MapController>.Instance.BuildMap(currentLevelData);
        ApplicationEvents.OnFinishInitMap.Call();
        ApplicationEvents.OnLoad.Call();
        LoadingScreen.IS_LOADING_NOW = false;
        ApplicationEvents.OnFinishLoad.Call();
        Debug.Log("Location " + currentLevel + " loaded");
    }
}
