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
        // The interface: the hub with its down panel, the sounds, the back key, the pause panel and
        // its button, and the touch area that drives the dog.
        InterfaceController ui = new GameObject("InterfaceController", typeof(InterfaceController)).GetComponent<InterfaceController>();
        ui.downPanel = new GameObject("DownPanel");
        new GameObject("SoundsController", typeof(SoundsController));
        new GameObject("BackButton", typeof(BackButtonBehaviour));
        PausePanel pause = new GameObject("PausePanel", typeof(Animation), typeof(PausePanel)).GetComponent<PausePanel>();
        pause.anim = pause.GetComponent<Animation>();
        pause.pauseGO = new GameObject("Pause");
        pause.pauseGO.SetActive(false);
        pause.pauseButton = new GameObject("PauseButton", typeof(Animation), typeof(PauseButtonController)).GetComponent<PauseButtonController>();
        pause.pauseButton.animation = pause.pauseButton.GetComponent<Animation>();
        pause.pauseButton.panel = pause;
        new GameObject("Touch", typeof(TouchBehaviour), typeof(TouchInputHandler)).GetComponent<TouchBehaviour>().circle = new GameObject("Circle");
        new GameObject("DBController", typeof(DBController));
        new GameObject("LevelController", typeof(LevelController));

        for (float time = 0f; time < seconds && !Engine.QuitRequested; time += FRAME)
            Engine.Frame(FRAME);
        Application.Quit();
        Console.WriteLine("Ran " + Time.frameCount + " frames, " + Time.time.ToString("F1", CultureInfo.InvariantCulture) + " s of game time.");
        return 0;
    }
}
