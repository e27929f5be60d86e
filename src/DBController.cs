using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;
using UnityEngine;

/// <summary>
/// Keeps the records of the game in the SQLite database. At start it opens the database, brings
/// every record table up to date, counts the launch and raises ApplicationEvents.OnFinishInitDB.
/// </summary>
public class DBController : Singleton<DBController>
{
    /// <summary>
    /// The version of this build of the game. A new save is stamped with it, and GetGameVersion
    /// reports the version the save was made with, so older players keep the rules they began with.
    /// </summary>
    public const int GAME_VERSION = 2290;

    private static int _launchCounter;

    private bool _isInit;
    private int _gameVersion;
    private readonly List<DBDataAbstract> _saveList = new List<DBDataAbstract>();
    private readonly List<DBDataAbstract> _deletableList = new List<DBDataAbstract>();

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    void Start()
    {
        SQLiteController.Instance.CheckandOpenCon();
        foreach (Type type in typeof(DBDataAbstract).Assembly.GetTypes())
            if (type.IsSubclassOf(typeof(DBDataAbstract)) && !type.IsAbstract)
                ((DBDataAbstract)Activator.CreateInstance(type)).UpdateTable();

        DBParametrData version = GetParamData((int)ParametrID.GAME_VERSION);
        if (version == null)
        {
            version = new DBParametrData((int)ParametrID.GAME_VERSION) { IntValue = GAME_VERSION };
            AddObject(version);
        }
        _gameVersion = version.IntValue;

        // A launch is a start of the program, not a load of a scene.
        if (_launchCounter == 0)
        {
            DBParametrData launches = GetParamData((int)ParametrID.LAUNCH_COUNTER) ?? new DBParametrData((int)ParametrID.LAUNCH_COUNTER);
            launches.IntValue++;
            AddObject(launches);
            _launchCounter = launches.IntValue;
            if (_launchCounter == 1)
                PlayerPrefs.SetString("action_first_launch", UnbiasedTime.UtcNow().ToBinary().ToString());
        }

        _isInit = true;
        Debug.Log("DB ready: game version " + _gameVersion + ", launch " + _launchCounter);
        ApplicationEvents.OnFinishInitDB.Call();
    }

    void OnApplicationPause(bool pause)
    {
        if (pause)
            Flush();
    }

    void OnApplicationQuit()
    {
        Flush();
    }

    /// <summary>The scene is unloading (a location change): the pending records are written.</summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        Flush();
    }

    public bool IsInit()
    {
        return _isInit;
    }

    public int GetGameVersion()
    {
        return _gameVersion;
    }

    public static int GetLaunchCounter()
    {
        return _launchCounter;
    }

    /// <summary>
    /// Writes the record: an INSERT for a new one, an UPDATE once it has a row. With saveNow false
    /// it waits for the next flush (a read, a pause or the quit).
    /// </summary>
    public void AddObject<T>(T obj, bool saveNow = true) where T : DBDataAbstract
    {
        if (!saveNow)
        {
            if (!_saveList.Contains(obj))
                _saveList.Add(obj);
            return;
        }
        string table = obj.GetType().Name;
        if (obj.OID > 0)
        {
            Execute("UPDATE [" + table + "] SET " + obj.UpdateParamsStringQueryPart + " WHERE OID = @OID", obj);
            return;
        }
        Execute("INSERT INTO [" + table + "] (" + obj.ParamsListStringQueryPart + ") VALUES (" + obj.ParamsFillListStringQueryPart + ")", obj);
        obj.OID = (long)Execute("SELECT last_insert_rowid()", null);
    }

    /// <summary>The record's row is deleted at the next flush; a record never made (null) has none.</summary>
    public void AddToDeletableList(DBDataAbstract obj)
    {
        if (obj == null)
            return;
        _saveList.Remove(obj);
        if (!_deletableList.Contains(obj))
            _deletableList.Add(obj);
    }

    public List<T> GetObjects<T>() where T : DBDataAbstract, new()
    {
        return Read<T>("SELECT * FROM [" + typeof(T).Name + "]", null);
    }

    public List<T> GetObjects<T>(int level) where T : DBDataAbstract, new()
    {
        return Read<T>("SELECT * FROM [" + typeof(T).Name + "] WHERE Level = @level", new T { level = level });
    }

    public bool GetObjectsAny<T>() where T : DBDataAbstract, new()
    {
        return GetObjects<T>().Count > 0;
    }

    public bool GetObjectsAny<T>(int level) where T : DBDataAbstract, new()
    {
        return GetObjects<T>(level).Count > 0;
    }

    /// <summary>The newest parameter with this id and sub id, or null.</summary>
    public DBParametrData GetParamData(int id, int sub = 0)
    {
        DBParametrData key = new DBParametrData(id, sub);
        return Read<DBParametrData>("SELECT * FROM [DBParametrData] WHERE ParamID = @ParamID AND SubID = @SubID ORDER BY OID DESC LIMIT 1", key).FirstOrDefault();
    }

    private void Flush()
    {
        List<DBDataAbstract> saves = new List<DBDataAbstract>(_saveList);
        _saveList.Clear();
        foreach (DBDataAbstract obj in saves)
            AddObject(obj);
        foreach (DBDataAbstract obj in _deletableList)
            if (obj.OID > 0)
                Execute("DELETE FROM [" + obj.GetType().Name + "] WHERE OID = @OID", obj);
        _deletableList.Clear();
    }

    private List<T> Read<T>(string sql, DBDataAbstract values) where T : DBDataAbstract, new()
    {
        Flush();
        List<T> result = new List<T>();
        using (SqliteCommand command = Command(sql, values))
        using (SqliteDataReader reader = command.ExecuteReader())
            while (reader.Read())
            {
                T obj = new T();
                obj.Fill(reader);
                result.Add(obj);
            }
        return result;
    }

    private object Execute(string sql, DBDataAbstract values)
    {
        using (SqliteCommand command = Command(sql, values))
            return command.ExecuteScalar();
    }

    /// <summary>
    /// Each @name in the statement is bound to the record's field of that name.
    /// </summary>
    private SqliteCommand Command(string sql, DBDataAbstract values)
    {
        SQLiteController.Instance.CheckandOpenCon();
        SqliteCommand command = SQLiteController.dbcon.CreateCommand();
        command.CommandText = sql;
        foreach (Match match in Regex.Matches(sql, @"@(\w+)"))
        {
            string name = match.Groups[1].Value;
            if (command.Parameters.Contains(match.Value))
                continue;
            FieldInfo field = values.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy);
            command.Parameters.AddWithValue(match.Value, field.GetValue(values) ?? DBNull.Value);
        }
        return command;
    }
}
