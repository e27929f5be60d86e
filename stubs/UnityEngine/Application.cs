// Stand-in for UnityEngine.Application: the data folder (set by the host), the platform, the log
// callback, and Quit, which ends the frame runner's run.
using System;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        WebGLPlayer = 17
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static string persistentDataPath = System.IO.Path.Combine(Environment.CurrentDirectory, "data");

        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;

        internal static bool quitRequested;

        /// <summary>Sends OnApplicationQuit to every script; the host stops running frames.</summary>
        public static void Quit()
        {
            if (quitRequested)
                return;
            quitRequested = true;
            Engine.Broadcast("OnApplicationQuit");
        }

        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL " + url);
        }

        internal static void OnLog(string message, string stackTrace, LogType type)
        {
            LogCallback handler = logMessageReceived;
            if (handler != null)
                handler(message, stackTrace, type);
        }
    }
}
