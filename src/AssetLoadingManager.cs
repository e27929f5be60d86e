using System;

/// <summary>
/// Loads assets from the game's asset bundles. OnFinish is told how a load ended.
/// </summary>
public class AssetLoadingManager
{
    public static Action<bool, ApplicationEvents.FinishFailReasons> OnFinish;

    public enum Assets
    {
        COMICS,
        LOCATION0,
        LOCATION1
    }
}
