/*
 * Tests how a location's background is brought up when the InitByLocation event fires. The scene
 * named in the location's bgData is loaded from its asset bundle. The portal is spawned at the
 * configured position a frame later, and the bundle is then unloaded. Each registered
 * TopObjectPlace gets an instance of the prefab for its type. One test shows that UniLocationData
 * picks the entry with the highest version not above the saved game version. Another covers
 * additive locations: no scene is loaded, the location's own entries win over the controller's
 * list, and a type with no prefab is logged and left empty.
 */
using System.Collections.Generic;
using System.Linq;
using AssetBundles;
using UnityEngine;
using Xunit;

public class LocationBackgroundTests : GameTest
{
    /// <summary>
    /// Reassigned by every Location call. The tests compare
    /// Singleton&lt;LevelPortalBehaviour&gt;.Instance with it to tell the prefab itself from its
    /// spawned copy.
    /// </summary>
    LevelPortalBehaviour portalPrefab;

    /// <summary>
    /// Builds a location whose background is the named scene in the LOCATION1 bundle, with a portal
    /// at (4, 2, 0). The first test expects the loaded level to be recorded as "location1/Bg1":
    /// bundle name, a slash, then the scene.
    /// </summary>
    LocationData Location(string scene)
    {
        portalPrefab = Create<LevelPortalBehaviour>();
        LocationData location = new LocationData();
        location.bgData.BGScene = new AssetLoadingManager.AssetBundleAssetEntry { assetbundle = AssetLoadingManager.Assets.LOCATION1, assetName = scene };
        location.bgData.portalPrefab = portalPrefab.gameObject;
        location.bgData.portalPosition = new Vector3(4, 2, 0);
        return location;
    }

    /// <summary>
    /// Places a top object slot at y 1, z 3, so a spawned object's position can be checked against
    /// (x, 1, 3). In both tests the COLLECTION place carries the notAvailableInTutorial flag; at
    /// currentLevel -1 it stays empty, and at level 0 it is filled.
    /// </summary>
    static TopObjectPlace Place(TopObjectTypes type, float x, bool notAvailableInTutorial = false)
    {
        TopObjectPlace place = Create<TopObjectPlace>();
        place.type = type;
        place.notAvailableInTutorial = notAvailableInTutorial;
        place.transform.position = new Vector3(x, 1, 3);
        return place;
    }

    /// <summary>
    /// The entry's GameObject is a live scene object used as the prefab. Spawned copies take its
    /// name plus "(Clone)", which is how the additive test tells which list supplied an object.
    /// </summary>
    static BgObjectEntry Entry(TopObjectTypes type, string name)
    {
        return new BgObjectEntry { type = type, go = new GameObject(name) };
    }

    [Fact]
    public void ALocationLoadsItsBackgroundThenSpawnsThePortalAndItsTopObjects()
    {
        // Level -1 together with the flagged COLLECTION place is what leaves COLLECTION without an
        // instance at the end.
        LevelController.currentLevel = -1;
        LevelController.currentLevelData = Location("Bg1");
        BackgroundController background = Create<BackgroundController>();
        background.objectsPrefabs = new List<BgObjectEntry> { Entry(TopObjectTypes.SHOP, "Shop"), Entry(TopObjectTypes.COLLECTION, "Collection") };
        TopObjectRegistrator registrator = Create<TopObjectRegistrator>();
        registrator.places.Add(Place(TopObjectTypes.SHOP, 7));
        registrator.places.Add(Place(TopObjectTypes.COLLECTION, 9, true));

        // The scene load and the bgLoaded flag already happen within the event call; the portal
        // and the top objects follow over the next frames.
        ApplicationEvents.InitByLocation.Call();
        Assert.Equal("location1/Bg1", AssetBundleManager.LoadedLevels[AssetBundleManager.LoadedLevels.Count - 1]);
        Assert.True(BackgroundController.bgLoaded);
        // After one frame the singleton still refers to the prefab object. Only after the second
        // frame is it the spawned portal at portalPosition, with the bundle unloaded.
        Frames(1);
        Assert.Same(portalPrefab, Singleton<LevelPortalBehaviour>.Instance);
        Frames(1);
        Assert.NotSame(portalPrefab, Singleton<LevelPortalBehaviour>.Instance);
        Assert.Equal(new Vector3(4, 2, 0), Singleton<LevelPortalBehaviour>.Instance.transform.position);
        Assert.Equal("location1", AssetBundleManager.UnloadedBundles[AssetBundleManager.UnloadedBundles.Count - 1]);

        // The SHOP instance takes its place's position: x 7 from the Place call, y 1 and z 3 fixed
        // there.
        Assert.Equal(new Vector3(7, 1, 3), background.GetTopObject(TopObjectTypes.SHOP).transform.position);
        Assert.Null(background.GetTopObject(TopObjectTypes.COLLECTION));
    }

    [Fact]
    public void LocationDataIsTheLastEntryAtOrBelowTheSavedGameVersion()
    {
        // Writes 2284 as the saved version, then resets the engine and starts a fresh DBController
        // on the same data path. This makes the value come back as the saved version rather than
        // the running one.
        DBController db = Create<DBController>();
        Frames(1);
        DBParametrData version = db.GetParamData((int)ParametrID.GAME_VERSION);
        version.IntValue = 2284;
        db.AddObject(version);
        Engine.Reset();
        Application.persistentDataPath = DataPath;
        Create<DBController>();
        Frames(1);

        UniLocationData uni = Create<UniLocationData>();
        // Entries at 2200, 2280 and 2290. With 2284 saved, 2290 is too high and 2280 is the last
        // at or below it, so index 1 is expected.
        uni.locations = new[] { 2200, 2280, 2290 }.Select(v => new LocationVersionEntry { location = new LocationData(), version = new List<PlatformVersionEntry> { new PlatformVersionEntry { version = v } } }).ToArray();
        Assert.Same(uni.locations[1].location, uni.location);
    }

    [Fact]
    public void AnAdditiveLocationLoadsNoBackgroundAndPlacesPreferTheLocationsOwnPrefabs()
    {
        // Level 0 with the same flagged COLLECTION place; this time the place does get an
        // instance.
        LevelController.currentLevel = 0;
        LocationData location = Location("Additive");
        location.IsAdditiveLocation = true;
        location.bgData.SpecificBgObjectEntries = new List<BgObjectEntry> { Entry(TopObjectTypes.SHOP, "OwnShop") };
        LevelController.currentLevelData = location;
        BackgroundController background = Create<BackgroundController>();
        background.objectsPrefabs = new List<BgObjectEntry> { Entry(TopObjectTypes.SHOP, "Shop"), Entry(TopObjectTypes.COLLECTION, "Collection") };
        TopObjectRegistrator registrator = Create<TopObjectRegistrator>();
        // ROLL has a place but no prefab in either list, which produces the logged exception and
        // the null lookup checked below.
        registrator.places.AddRange(new[] { Place(TopObjectTypes.SHOP, 7), Place(TopObjectTypes.COLLECTION, 9, true), Place(TopObjectTypes.ROLL, 11) });
        // An arrow typed COLLECTION at (0, 5, 0). After the build it is expected at (9, 5, 3): x
        // and z come from the COLLECTION place, and it keeps its own y.
        WorldArrowPositionSetter arrow = Create<WorldArrowPositionSetter>();
        arrow.type = TopObjectTypes.COLLECTION;
        arrow.transform.position = new Vector3(0, 5, 0);

        ApplicationEvents.InitByLocation.Call();
        Frames(4);
        // An additive location loads no scene, yet bgLoaded is still set. The portal prefab is
        // still the singleton afterwards, so no portal copy was spawned.
        Assert.DoesNotContain("location1/Additive", AssetBundleManager.LoadedLevels);
        Assert.True(BackgroundController.bgLoaded);
        Assert.Same(portalPrefab, Singleton<LevelPortalBehaviour>.Instance);
        // The location's own SpecificBgObjectEntries supply SHOP ahead of the controller's list.
        // COLLECTION, missing from the location's list, falls back to the controller's prefab.
        Assert.Equal("OwnShop(Clone)", background.GetTopObject(TopObjectTypes.SHOP).name);
        Assert.Equal("Collection(Clone)", background.GetTopObject(TopObjectTypes.COLLECTION).name);
        Assert.Null(background.GetTopObject(TopObjectTypes.ROLL));
        Assert.Contains("Exception: NullReferenceException: Can't find ROLL prefab", Logs);
        Assert.Equal(new Vector3(9, 5, 3), arrow.transform.position);
    }
}
