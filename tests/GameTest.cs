using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts as a new run of the program would: a fresh world, the game's and the stand-ins'
/// static fields back at their first values, its own data folder; it sees the log.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
    protected readonly List<string> Logs = new List<string>();

    static List<KeyValuePair<FieldInfo, object>> _statics;

    protected GameTest()
    {
        Engine.Reset();
        RestoreStatics();
        Application.persistentDataPath = DataPath;
        Application.logMessageReceived += OnLog;
    }

    /// <summary>The program quits and starts again on the same data folder.</summary>
    protected void NewRun()
    {
        Engine.Reset();
        if (SQLiteController.dbcon != null)
            SQLiteController.dbcon.Dispose();
        RestoreStatics();
        Application.persistentDataPath = DataPath;
        Application.logMessageReceived += OnLog;
    }

    /// <summary>
    /// The first call keeps the static fields' values; later calls put them back (collections as
    /// copies of what they held).
    /// </summary>
    static void RestoreStatics()
    {
        bool first = _statics == null;
        if (first)
        {
            _statics = new List<KeyValuePair<FieldInfo, object>>();
            // The closed generic bases (Singleton<T> and the like) hold statics of their own.
            HashSet<Type> types = new HashSet<Type>();
            foreach (Assembly assembly in new[] { typeof(DBController).Assembly, typeof(Engine).Assembly })
                foreach (Type type in assembly.GetTypes())
                    for (Type t = type; t != null && t.Assembly == assembly; t = t.BaseType)
                        if (t != typeof(Engine) && !t.ContainsGenericParameters)
                            types.Add(t);
            foreach (Type type in types)
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!field.IsLiteral)
                        _statics.Add(new KeyValuePair<FieldInfo, object>(field, Copy(field.GetValue(null))));
            return;
        }
        foreach (KeyValuePair<FieldInfo, object> pair in _statics)
        {
            object value = Copy(pair.Value);
            if (!pair.Key.IsInitOnly)
                pair.Key.SetValue(null, value);
            else if (value is IList && pair.Key.GetValue(null) is IList)
            {
                IList list = (IList)pair.Key.GetValue(null);
                list.Clear();
                foreach (object item in (IList)value)
                    list.Add(item);
            }
            else if (value is IDictionary && pair.Key.GetValue(null) is IDictionary)
            {
                IDictionary dictionary = (IDictionary)pair.Key.GetValue(null);
                dictionary.Clear();
                foreach (DictionaryEntry entry in (IDictionary)value)
                    dictionary.Add(entry.Key, entry.Value);
            }
        }
    }

    static object Copy(object value)
    {
        if (value is ICollection && value.GetType().IsGenericType)
        {
            try
            {
                return Activator.CreateInstance(value.GetType(), value);
            }
            catch (MissingMethodException)
            {
            }
        }
        return value;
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
