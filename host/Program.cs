// The start: does the engine's part of running the game. It sets the data folder, opens the game's
// scene "Main" with the root objects that scene holds, and runs frames for the given game time
// (default 5 s), then quits. The game's own code does the rest; its log is printed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    const float FRAME = 1f / 30f;

    public static int Main(string[] args)
    {
        float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 5f;
        Application.persistentDataPath = args.Length > 1 ? args[1] : Path.Combine(Environment.CurrentDirectory, "data");

        SceneManager.LoadScene("Main");
        new GameObject("MemoryController", typeof(MemoryController));
        new GameObject("DBController", typeof(DBController));
        new GameObject("Map", typeof(Map));
        new GameObject("MapController", typeof(MapController), typeof(ItemsController));
        new GameObject("BackgroundController", typeof(BackgroundController), typeof(TopObjectRegistrator));
        new GameObject("PyramidController", typeof(PyramidController));
        MiniMapManager miniMap = new GameObject("MiniMap").AddComponent<MiniMapManager>();
        foreach (string field in new[] { "_fogImage", "_levelImage", "_fogWindowImage", "_levelWindowImage" })
            Set(miniMap, field, new GameObject(field).AddComponent<RawImage>());
        foreach (string field in new[] { "_content", "_contentWindow" })
            Set(miniMap, field, new GameObject(field, typeof(RectTransform)).transform);

        // Location 0: one ground layer, its background scene in the bundle "location0", a blank portal.
        LocationData location = new LocationData { Width = 12, Height = 20, layers = new[] { new GroundLayer { endDepth = 19 } } };
        location.bgData.BGScene = new AssetLoadingManager.AssetBundleAssetEntry { assetbundle = AssetLoadingManager.Assets.LOCATION0, assetName = "Location0" };
        location.bgData.portalPrefab = new GameObject("Portal");
        UniLocationData location0 = new GameObject("Location0").AddComponent<UniLocationData>();
        location0.locations = new[] { new LocationVersionEntry { location = location, version = new List<PlatformVersionEntry> { new PlatformVersionEntry() } } };
        new GameObject("LevelController").AddComponent<LevelController>().locations = new[] { location0 };

        for (float time = 0f; time < seconds && !Engine.QuitRequested; time += FRAME)
            Engine.Frame(FRAME);
        Application.Quit();
        Console.WriteLine("Ran " + Time.frameCount + " frames, " + Time.time.ToString("F1", CultureInfo.InvariantCulture) + " s of game time.");
        return 0;
    }

    /// <summary>Sets a serialized private field, as the scene would.</summary>
    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
