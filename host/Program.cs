// The start: does the engine's part of running the game. It sets the data folder, opens the game's
// scene "Main" with the root objects that scene holds, and runs frames for the given game time
// (default 5 s), then quits. The game's own code does the rest; its log is printed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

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
        LevelController level = new GameObject("LevelController", typeof(LevelController)).GetComponent<LevelController>();

        // The map: its grid, builder and spawners, the boundary walls, and location 0 (two ground
        // layers). Prefabs sit under an inactive holder, as assets do; their art is blank.
        GameObject prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        GameObject map = new GameObject("Map", typeof(Map), typeof(MapController), typeof(StonesController), typeof(BoxesAndChestsController), typeof(ItemsController), typeof(EnemiesController), typeof(DoorsController));
        map.GetComponent<StonesController>().stonePrefab = Prefab<DropStoneBehaviour>(prefabs, "Stone");
        map.GetComponent<BoxesAndChestsController>().boxPrefabs = new[] { Prefab<BoxBehaviour>(prefabs, "Box") };
        AdminWallController walls = new GameObject("AdminWalls").AddComponent<AdminWallController>();
        walls.LeftWall = Prefab<SpriteRenderer>(prefabs, "LeftWall").gameObject;
        walls.RightWall = Prefab<SpriteRenderer>(prefabs, "RightWall").gameObject;
        walls.downWall = Prefab<SpriteRenderer>(prefabs, "DownWall").gameObject;
        UniLocationData location0 = Prefab<UniLocationData>(prefabs, "Location0");
        location0.prefabList = new List<PrefabLibrary.PrefabData>();
        location0.locations = new[] { new LocationVersionEntry { version = new List<PlatformVersionEntry> { new PlatformVersionEntry { platform = Platforms.GOOGLE_PLAY } },
            location = new LocationData { Width = 20, Height = 10, layers = new[] {
                new GroundLayer { endDepth = 4, StonesCount = 2, boxes = new[] { new GroundLayer.BoxTypeEntry { count = 2 } } },
                new GroundLayer { startDepth = 5, endDepth = 9, StonesCount = 3, BlocksCount = 1 } } } } };
        level.locations = new[] { location0 };

        for (float time = 0f; time < seconds && !Engine.QuitRequested; time += FRAME)
            Engine.Frame(FRAME);
        Application.Quit();
        Console.WriteLine("Ran " + Time.frameCount + " frames, " + Time.time.ToString("F1", CultureInfo.InvariantCulture) + " s of game time.");
        return 0;
    }

    static T Prefab<T>(GameObject holder, string name) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(holder.transform);
        return go.AddComponent<T>();
    }
}
