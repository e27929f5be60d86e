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
        new GameObject("LevelController", typeof(LevelController));

        // The scene tutorial of the first location, with what its start reads: the food (and the
        // sleep and life its Update reads), the interface's screen arrow, and the first stage.
        UpgradeBehaviour foodUpgrade = new GameObject("FoodUpgrade", typeof(UnityEngine.UI.Slider)).AddComponent<UpgradeBehaviour>();
        foodUpgrade.Slider = foodUpgrade.GetComponent<UnityEngine.UI.Slider>();
        foodUpgrade.ValuePerUpgrade = new[] { 100 };
        new GameObject("FoodController", typeof(FoodController)).GetComponent<FoodController>().Upgrader = foodUpgrade;
        new GameObject("SleepController", typeof(SleepController));
        new GameObject("DeathContoller", typeof(DeathContoller));
        new GameObject("InterfaceController", typeof(InterfaceController)).GetComponent<InterfaceController>().screenArrow =
            new GameObject("ScreenArrow", typeof(Valdavio.IngameTutorialScreenArrow)).GetComponent<Valdavio.IngameTutorialScreenArrow>();
        new GameObject("TutorialSceneController", typeof(TutorialSceneController)).GetComponent<TutorialSceneController>().stages =
            new[] { new TutorialSceneStage { type = TutorialController.TutorialType.FirstInGame } };

        for (float time = 0f; time < seconds && !Engine.QuitRequested; time += FRAME)
            Engine.Frame(FRAME);
        Application.Quit();
        Console.WriteLine("Ran " + Time.frameCount + " frames, " + Time.time.ToString("F1", CultureInfo.InvariantCulture) + " s of game time.");
        return 0;
    }
}
