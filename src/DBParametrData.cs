/*
 * Stores one game setting as a database row keyed by ParamID and SubID. The date and the object
 * are held as strings in private fields and turned into values only on demand by DateTimeValue and
 * ObjectValue, so Fill and the query parts move plain text. Each @parameter spells a field name of
 * this class exactly, including @_dateTime, @_objectJson and @_objectType for the private ones.
 */
using System;
using System.Globalization;
using Mono.Data.Sqlite;
using UnityEngine;

/// <summary>
/// One saved parameter of the game, found by its id and sub id. It holds an int, a string, a bool,
/// a date and an object (kept as JSON with its type name).
/// </summary>
[Serializable]
public class DBParametrData : DBDataAbstract
{
    public int ParamID;
    public int SubID;
    public int IntValue;
    public string StringValue;
    public bool BoolValue;
    private string _dateTime;
    private string _objectJson;
    private string _objectType;

    public DBParametrData()
    {
    }

    public DBParametrData(int id, int sub = 0)
    {
        ParamID = id;
        SubID = sub;
    }

    public DateTime DateTimeValue
    {
        // A missing date reads as DateTime.MinValue. Otherwise the text is parsed with
        // RoundtripKind, so the Kind written by the "o" format (UTC, local or unspecified) is kept
        // when it is read back.
        get { return string.IsNullOrEmpty(_dateTime) ? DateTime.MinValue : DateTime.Parse(_dateTime, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind); }
        set { _dateTime = value.ToString("o", CultureInfo.InvariantCulture); }
    }

    public object ObjectValue
    {
        // Gives null when no type name is stored. Type.GetType finds a type outside the calling
        // assembly and mscorlib only by its assembly-qualified name, so typeName in
        // SetObjectContinedObject must be given in that form.
        get { return string.IsNullOrEmpty(_objectType) ? null : JsonUtility.FromJson(_objectJson, Type.GetType(_objectType)); }
    }

    public void SetObjectContinedObject(object value, string typeName)
    {
        _objectJson = JsonUtility.ToJson(value);
        _objectType = typeName;
    }

    public override void Fill(SqliteDataReader reader)
    {
        base.Fill(reader);
        ParamID = reader.GetInt32(2);
        SubID = reader.GetInt32(3);
        IntValue = reader.GetInt32(4);
        // Text columns use GetValue with as, so a NULL column gives null rather than a cast error.
        StringValue = reader.GetValue(5) as string;
        BoolValue = reader.GetBoolean(6);
        _dateTime = reader.GetValue(7) as string;
        _objectJson = reader.GetValue(8) as string;
        _objectType = reader.GetValue(9) as string;
    }

    public override string ReadyToFillParamsStringQueryPart
    {
        get { return base.ReadyToFillParamsStringQueryPart + "ParamID = @ParamID, SubID = @SubID, IntValue = @IntValue, StringValue = @StringValue, BoolValue = @BoolValue, DateTimeValue = @_dateTime, ObjectValue = @_objectJson, ObjectType = @_objectType"; }
    }

    public override string UpdateParamsStringQueryPart
    {
        get { return ReadyToFillParamsStringQueryPart; }
    }

    public override string ParamsListStringQueryPart
    {
        get { return base.ParamsListStringQueryPart + " ParamID, SubID, IntValue, StringValue, BoolValue, DateTimeValue, ObjectValue, ObjectType"; }
    }

    public override string ParamsFillListStringQueryPart
    {
        get { return base.ParamsFillListStringQueryPart + "@ParamID, @SubID, @IntValue, @StringValue, @BoolValue, @_dateTime, @_objectJson, @_objectType"; }
    }
}
