/*
 * Loads the current level's background and keeps by-type registries of objects placed in the
 * world. On InitByLocation it loads the background scene from an asset bundle, except for additive
 * locations, and bgLoaded tells other code when loading is finished. SpawnTopObject instantiates a
 * prefab for a place, preferring the level's specific entries over the shared list, and records
 * the result for GetTopObject and GetLinkFromTopObjectPlace. RegisterGameObject and GetGameObject
 * keep a separate map, in which a later registration replaces an earlier one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using AssetBundles;
using Assets.Scripts.Engine;
using MiriZa.SDK.ExEvent;
using MiriZa.SDK.Extensions.IEnumerableExtensions;

public class BackgroundController : Singleton<BackgroundController>
{
    public Transform worldSpaceCanvas;
    public List<BgObjectEntry> objectsPrefabs;
    Dictionary<GameObjectTypes, GameObject> _gameObjects;
    private Dictionary<TopObjectTypes, BgObjectSettedEntry> settedObjects = new Dictionary<TopObjectTypes, BgObjectSettedEntry>();
    public static bool bgLoaded;

    public BackgroundController()
    {
        Singleton<BackgroundController>.Instance = this;
        _gameObjects = new Dictionary<GameObjectTypes, GameObject>();
    }

    [ExEventHandler(typeof(ApplicationEvents.InitByLocation))]
    public void InitByLocation(ApplicationEvents.InitByLocation e)
    {
        // An additive location has nothing to load here, so it counts as loaded at once. Otherwise
        // bgLoaded stays false until LoadBG finishes the scene load.
        bgLoaded = true;
        if (LevelController.currentLevelData.IsAdditiveLocation) return;
        bgLoaded = false;
        StartCoroutine(LoadBG(LevelController.currentLevelData.bgData.BGScene));
    }

    private IEnumerator LoadBG(AssetLoadingManager.AssetBundleAssetEntry entry)
    {
        yield return AssetBundleManager.LoadLevelAsync(entry.assetbundle.GetString(), entry.assetName, true);

        // bgLoaded is set as soon as the scene has loaded. The portal is spawned and the bundle
        // unloaded only after two more frames.
        bgLoaded = true;
        yield return null;
        yield return null;

        SpawnPortal();

        AssetBundleManager.UnloadAssetBundle(entry.assetbundle.GetString());
    }

    private void SpawnPortal()
    {
        var portal = Instantiate(LevelController.currentLevelData.bgData.portalPrefab);
        portal.transform.position = LevelController.currentLevelData.bgData.portalPosition;
    }

    public void SpawnTopObject(TopObjectPlace place)
    {
        BgObjectEntry prefab = null;
        if (LevelController.currentLevelData.bgData.SpecificBgObjectEntries != null)
        {
            prefab = LevelController.currentLevelData.bgData.SpecificBgObjectEntries
                .FirstOrDefault(e => e.type == place.type);
        }

        // The shared list is used when the level has no specific entries or none for this type.
        if (prefab == null)
        {
        prefab =
            objectsPrefabs.FirstOrDefault(e => e.type == place.type);
        }
        if (prefab == null)
        {
            Debug.LogException(new NullReferenceException("Can't find " + place.type + " prefab"));
            return;
        }

        var go = Instantiate(prefab.go);
        go.transform.SetParent(worldSpaceCanvas);
        go.transform.position = place.transform.position;
        // Dictionary.Add throws on a duplicate key, so each type can be placed only once. A second
        // place of the same type throws here, after its object has already been instantiated.
        settedObjects.Add(place.type, new BgObjectSettedEntry(go, place));

        var trigger = go.GetComponentInChildren<WorldButtonTrigger>();
        if (trigger != null)
        {
            // The place's offset is added to the button position the prefab already had.
            trigger.buttonPosition += place.offsetButton;
        }
    }

    public GameObject GetLinkFromTopObjectPlace(TopObjectTypes type)
    {
        BgObjectSettedEntry entry;
        // Returns null when no object of this type has been spawned.
        if (settedObjects.TryGetValue(type, out entry))
        {
            return entry.place.linkToSomeObject;
        }
        return null;
    }

    public GameObject GetTopObject(TopObjectTypes type)
    {
        BgObjectSettedEntry entry;
        if (settedObjects.TryGetValue(type, out entry))
        {
            return entry.go;
        }
        return null;
    }

    /// <summary>
    /// A later registration for the same type replaces the earlier one, and GetGameObject returns
    /// null for a type never registered.
    /// </summary>
    public void RegisterGameObject(GameObjectTypes type, GameObject go)
    {
        if (_gameObjects.ContainsKey(type))
        {
            _gameObjects[type] = go;
        }
        else
        {
            _gameObjects.Add(type, go);
        }
    }

    public GameObject GetGameObject(GameObjectTypes type)
    {
        if (_gameObjects.ContainsKey(type))
        {
            return _gameObjects[type];
        }
        return null;
    }
}

/// <summary>
/// Pairs a prefab with the top-object type it serves; SpawnTopObject looks entries up by type.
/// </summary>
[Serializable]
public class BgObjectEntry
{
    public GameObject go;
    public TopObjectTypes type;
}

/// <summary>
/// Links a spawned instance with the place it was spawned for, so both can be found by type later.
/// </summary>
[Serializable]
public class BgObjectSettedEntry
{
    public GameObject go;
    public TopObjectPlace place;

    public BgObjectSettedEntry(GameObject go, TopObjectPlace place)
    {
        this.go = go;
        this.place = place;
    }
}
