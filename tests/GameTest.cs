using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts in a fresh world with its own data folder, and sees the log.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
    protected readonly List<string> Logs = new List<string>();

    protected GameTest()
    {
        Engine.Reset();
        Application.persistentDataPath = DataPath;
        Application.logMessageReceived += OnLog;
    }

    void OnLog(string message, string stackTrace, LogType type)
    {
        Logs.Add(type + ": " + message);
    }

    public virtual void Dispose()
    {
        Engine.Reset();
        Application.logMessageReceived -= OnLog;
        if (SQLiteController.dbcon != null)
            SQLiteController.dbcon.Dispose();
        SQLiteController.dbcon = null;
        if (Directory.Exists(DataPath))
            Directory.Delete(DataPath, true);
    }

    protected static void Frames(int count, float deltaTime = 0.1f)
    {
        for (int i = 0; i < count; i++)
            Engine.Frame(deltaTime);
    }

    protected static T Create<T>() where T : Component
    {
        return new GameObject(typeof(T).Name).AddComponent<T>();
    }
}
