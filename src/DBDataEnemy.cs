/*
 * Maps an enemy row to fields and back. Fill reads the type as an int at index 2 and the position
 * at 3 and 4, and the query-part properties append those three columns to the base class's lists.
 */
using System;
using Mono.Data.Sqlite;

/// <summary>
/// An enemy of a level: its kind and position.
/// </summary>
[Serializable]
public class DBDataEnemy : DBDataAbstract
{
    public EnemiesTypes Type;
    public float PositionX;
    public float PositionY;

    public DBDataEnemy()
        : base(LevelController.currentLevel)
    {
    }

    public override void Fill(SqliteDataReader reader)
    {
        base.Fill(reader);
        // The stored int is cast straight to EnemiesTypes, so the enum's numbers must stay as they
        // were when rows were saved.
        Type = (EnemiesTypes)reader.GetInt32(2);
        PositionX = reader.GetFloat(3);
        PositionY = reader.GetFloat(4);
    }

    public override string ReadyToFillParamsStringQueryPart
    {
        get { return base.ReadyToFillParamsStringQueryPart + "Type = @Type, PositionX = @PositionX, PositionY = @PositionY"; }
    }

    public override string UpdateParamsStringQueryPart
    {
        get { return ReadyToFillParamsStringQueryPart; }
    }

    public override string ParamsListStringQueryPart
    {
        get { return base.ParamsListStringQueryPart + " Type, PositionX, PositionY"; }
    }

    public override string ParamsFillListStringQueryPart
    {
        get { return base.ParamsFillListStringQueryPart + "@Type, @PositionX, @PositionY"; }
    }
}
