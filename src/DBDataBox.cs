using System;
using Mono.Data.Sqlite;

/// <summary>
/// A box or chest of a level: its kind and whether it still lies in the ground.
/// </summary>
[Serializable]
public class DBDataBox : DBDataAbstract
{
    public string Guid;
    public BoxTypes type;
    public bool inGround;

    public DBDataBox()
        : base(LevelController.currentLevel)
    {
    }

    public override void Fill(SqliteDataReader reader)
    {
        base.Fill(reader);
        Guid = reader.GetValue(2) as string;
        type = (BoxTypes)reader.GetInt32(3);
        inGround = reader.GetBoolean(4);
    }

    public override string ReadyToFillParamsStringQueryPart
    {
        get { return base.ReadyToFillParamsStringQueryPart + "Guid = @Guid, Type = @type, InGround = @inGround"; }
    }

    public override string UpdateParamsStringQueryPart
    {
        get { return ReadyToFillParamsStringQueryPart; }
    }

    public override string ParamsListStringQueryPart
    {
        get { return base.ParamsListStringQueryPart + " Guid, Type, InGround"; }
    }

    public override string ParamsFillListStringQueryPart
    {
        get { return base.ParamsFillListStringQueryPart + "@Guid, @type, @inGround"; }
    }
}
