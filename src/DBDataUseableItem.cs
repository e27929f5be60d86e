/*
 * Maps a usable-item row to fields and back, with Guid at index 2 and Type as an int at index 3.
 * The query-part properties add the same two columns to the base class's SQL pieces.
 */
using System;
using Mono.Data.Sqlite;

/// <summary>
/// A usable item (such as a lighter) lying in a level.
/// </summary>
[Serializable]
public class DBDataUseableItem : DBDataAbstract
{
    public string Guid;
    public UseableItemsTypes Type;

    /// <summary>
    /// Takes the level explicitly, unlike the level records that use LevelController.currentLevel;
    /// the parameterless form leaves the level to the base class.
    /// </summary>
    public DBDataUseableItem(int level)
        : base(level)
    {
    }

    public DBDataUseableItem()
    {
    }

    public override void Fill(SqliteDataReader reader)
    {
        base.Fill(reader);
        Guid = reader.GetString(2);
        Type = (UseableItemsTypes)reader.GetInt32(3);
    }

    public override string ReadyToFillParamsStringQueryPart
    {
        get { return base.ReadyToFillParamsStringQueryPart + "Guid = @Guid, Type = @Type"; }
    }

    public override string UpdateParamsStringQueryPart
    {
        get { return ReadyToFillParamsStringQueryPart; }
    }

    public override string ParamsListStringQueryPart
    {
        get { return base.ParamsListStringQueryPart + " Guid, Type"; }
    }

    public override string ParamsFillListStringQueryPart
    {
        get { return base.ParamsFillListStringQueryPart + "@Guid, @Type"; }
    }
}
