// The start: does the engine's part of running the game. It sets the data folder, opens the game's
// scene "Main" with the root objects that scene holds, and runs frames for the given game time
// (default 5 s), then quits. The game's own code does the rest; its log is printed.
using System;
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
        // The store with its product (the full game), billing, rewarded ads, the full-game and dog
        // trials, and the dog list of the main menu.
        GameObject shop = new GameObject("Purchaser", typeof(BillingController), typeof(InGameAdController), typeof(TrialGameManager));
        FullGameTrialBehaviour fullGame = shop.AddComponent<FullGameTrialBehaviour>();
        fullGame.storeID = "full_game";
        shop.AddComponent<Purchaser>().items = new AbstractItem[] { fullGame };
        new GameObject("DogsController", typeof(DogsController), typeof(DogsChoiser), typeof(TrialDogManager));
        new GameObject("LevelController", typeof(LevelController));

        for (float time = 0f; time < seconds && !Engine.QuitRequested; time += FRAME)
            Engine.Frame(FRAME);
        Application.Quit();
        Console.WriteLine("Ran " + Time.frameCount + " frames, " + Time.time.ToString("F1", CultureInfo.InvariantCulture) + " s of game time.");
        return 0;
    }
}
