/*
 * Maps a box row to fields and back. Fill reads columns 2 to 6 in the order listed by the
 * query-part properties, which extend the base class's SQL column and @parameter lists.
 */
using System;
using Mono.Data.Sqlite;

/// <summary>
/// A box or chest of a level: its kind, whether it still lies in the ground, and where a box lies.
/// </summary>
[Serializable]
public class DBDataBox : DBDataAbstract
{
    public string Guid;
    public BoxTypes type;
    public bool inGround;
    public float PositionX;
    public float PositionY;

    /// <summary>
    /// A new box is stamped with LevelController.currentLevel, so it belongs to whichever level is
    /// current when it is made.
    /// </summary>
    public DBDataBox()
        : base(LevelController.currentLevel)
    {
    }

    public override void Fill(SqliteDataReader reader)
    {
        base.Fill(reader);
        // Read with GetValue and as, so a NULL Guid column comes back as null.
        Guid = reader.GetValue(2) as string;
        type = (BoxTypes)reader.GetInt32(3);
        inGround = reader.GetBoolean(4);
        PositionX = reader.GetFloat(5);
        PositionY = reader.GetFloat(6);
    }

    public override string ReadyToFillParamsStringQueryPart
    {
        get { return base.ReadyToFillParamsStringQueryPart + "Guid = @Guid, Type = @type, InGround = @inGround, PositionX = @PositionX, PositionY = @PositionY"; }
    }

    public override string UpdateParamsStringQueryPart
    {
        get { return ReadyToFillParamsStringQueryPart; }
    }

    public override string ParamsListStringQueryPart
    {
        get { return base.ParamsListStringQueryPart + " Guid, Type, InGround, PositionX, PositionY"; }
    }

    public override string ParamsFillListStringQueryPart
    {
        get { return base.ParamsFillListStringQueryPart + "@Guid, @type, @inGround, @PositionX, @PositionY"; }
    }
}
