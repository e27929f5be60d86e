using System;
using Mono.Data.Sqlite;

/// <summary>
/// The base of every record kept in the database: one table per record type, named as the type,
/// whose columns start with OID and Level. The query parts are joined by DBController into its
/// INSERT and UPDATE statements; a subclass appends its own columns to them.
/// </summary>
[Serializable]
public abstract class DBDataAbstract
{
    /// <summary>The row id, 0 until the record is first written.</summary>
    public long OID;
    public int level;

    public DBDataAbstract()
    {
    }

    public DBDataAbstract(int level)
    {
        this.level = level;
    }

    public virtual void Fill(SqliteDataReader reader)
    {
        OID = (long)reader.GetValue(0);
        level = reader.GetInt32(1);
    }

    /// <summary>The SET list of an UPDATE; a subclass's own placeholders start at {1}.</summary>
    public virtual string ReadyToFillParamsStringQueryPart
    {
        get { return "Level = @level, "; }
    }

    public virtual string UpdateParamsStringQueryPart
    {
        get { return "Level = @level"; }
    }

    /// <summary>The column list of an INSERT.</summary>
    public virtual string ParamsListStringQueryPart
    {
        get { return "Level,"; }
    }

    /// <summary>The value list of an INSERT; it holds no format placeholders.</summary>
    public virtual string ParamsFillListStringQueryPart
    {
        get { return "@level, "; }
    }

    /// <summary>Brings the record's table up to date; the schema that ships with the game needs nothing more.</summary>
    public virtual void UpdateTable()
    {
    }
}
