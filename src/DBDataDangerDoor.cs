/*
 * Maps a danger-door row to fields and back, with PositionX and PositionY at indexes 2 and 3. The
 * query-part properties add the same two columns and their @parameters to the base class's SQL
 * pieces.
 */
using System;
using Mono.Data.Sqlite;

/// <summary>
/// A danger door of a level and its position.
/// </summary>
[Serializable]
public class DBDataDangerDoor : DBDataAbstract
{
    public float positionX;
    public float positionY;

    /// <summary>
    /// Made for LevelController.currentLevel, the level that is current at construction.
    /// </summary>
    public DBDataDangerDoor()
        : base(LevelController.currentLevel)
    {
    }

    public override void Fill(SqliteDataReader reader)
    {
        base.Fill(reader);
        positionX = reader.GetFloat(2);
        positionY = reader.GetFloat(3);
    }

    public override string ReadyToFillParamsStringQueryPart
    {
        get { return base.ReadyToFillParamsStringQueryPart + "PositionX = @positionX, PositionY = @positionY"; }
    }

    public override string UpdateParamsStringQueryPart
    {
        get { return ReadyToFillParamsStringQueryPart; }
    }

    public override string ParamsListStringQueryPart
    {
        get { return base.ParamsListStringQueryPart + " PositionX, PositionY"; }
    }

    public override string ParamsFillListStringQueryPart
    {
        get { return base.ParamsFillListStringQueryPart + "@positionX, @positionY"; }
    }
}
