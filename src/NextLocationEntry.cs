using System;

/// <summary>
/// Where LevelController.GoToLocation goes: the asset bundle that holds the location and the
/// location's level number.
/// </summary>
[Serializable]
public class NextLocationEntry
{
    public AssetLoadingManager.Assets asset;
    public int index;
}
