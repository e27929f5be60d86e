/*
 * Maps a door row to fields and back. Fill reads the cell at indexes 2 and 3, then Guid and
 * IsClosed, and the query-part properties list the same columns in the same order after the base
 * class's.
 */
using System;
using Mono.Data.Sqlite;

/// <summary>
/// A coloured door of a level: its cell, its kind and whether it is still closed.
/// </summary>
[Serializable]
public class DBDataDoor : DBDataAbstract
{
    /// <summary>
    /// Whole-number cell coordinates, unlike the float positions kept for boxes and enemies.
    /// </summary>
    public int PositionX;
    public int PositionY;
    public string Guid;
    public bool IsClosed;

    /// <summary>
    /// Bound to the level that is current at construction.
    /// </summary>
    public DBDataDoor()
        : base(LevelController.currentLevel)
    {
    }

    public override void Fill(SqliteDataReader reader)
    {
        base.Fill(reader);
        PositionX = reader.GetInt32(2);
        PositionY = reader.GetInt32(3);
        Guid = reader.GetString(4);
        IsClosed = reader.GetBoolean(5);
    }

    public override string ReadyToFillParamsStringQueryPart
    {
        get { return base.ReadyToFillParamsStringQueryPart + "PositionX = @PositionX, PositionY = @PositionY, Guid = @Guid, IsClosed = @IsClosed"; }
    }

    public override string UpdateParamsStringQueryPart
    {
        get { return ReadyToFillParamsStringQueryPart; }
    }

    public override string ParamsListStringQueryPart
    {
        get { return base.ParamsListStringQueryPart + " PositionX, PositionY, Guid, IsClosed"; }
    }

    public override string ParamsFillListStringQueryPart
    {
        get { return base.ParamsFillListStringQueryPart + "@PositionX, @PositionY, @Guid, @IsClosed"; }
    }
}
