using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The surface of a location: its background scene, its portal, the top objects it has instead of
/// the default ones, and the columns of row 0 that hold building stones or stay empty.
/// </summary>
[Serializable]
public class LocationBgData
{
    public AssetLoadingManager.AssetBundleAssetEntry BGScene;
    public GameObject portalPrefab;
    public Vector3 portalPosition;
    public List<BgObjectEntry> SpecificBgObjectEntries;
    public int[] buildingsStonesArray;
    public int[] emptyCellsArray;
}
