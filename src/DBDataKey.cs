/*
 * Maps one key row of the level database: two float positions and a text identifier, read from
 * ordinals 2 to 4 and written back as SQL text in that order.
 */
using System;
using System.Data;
using UnityEngine;
using Mono.Data.Sqlite;
using System.Globalization;
[Serializable]
public class DBDataKey : DBDataAbstract
{
    public float PositionX;
    public float PositionY;

    public string Guid;

    /// <summary>
    /// Chains to the parameterless base constructor, so level is not taken from
    /// LevelController.currentLevel here.
    /// </summary>
    public DBDataKey()
        : base()
	{
        
	}

    public override void Fill(SqliteDataReader reader)
	{
        base.Fill(reader); 

		PositionX	= reader.GetFloat(2);
		PositionY	= reader.GetFloat(3);
        Guid = reader.GetString(4);

	}

	public override string ReadyToFillParamsStringQueryPart
	{
		get
		{
			return base.ReadyToFillParamsStringQueryPart + "PositionX = {1}, PositionY = {2}, Guid = '{3}'";
		}
	}
    public override string UpdateParamsStringQueryPart
	{
		get
		{
			// Doubling each single quote keeps the text one SQL literal, so a'b becomes a''b. A
			// null Guid formats as an empty string, giving ''.
			return string.Format(CultureInfo.InvariantCulture, ReadyToFillParamsStringQueryPart,
             	level,     // x1 <<
				PositionX, //x2
				PositionY, //x3
				
				Guid == null ? null : Guid.Replace("'", "''")); // x4


		}
	}
	public override string ParamsListStringQueryPart
    {
		get
		{
			return base.ParamsListStringQueryPart + " PositionX, PositionY, Guid";
		}
	}
    public override string ParamsFillListStringQueryPart
    {
		get
		{
			return string.Format(CultureInfo.InvariantCulture, base.ParamsFillListStringQueryPart + "{0}, {1}, '{2}'",
				PositionX, //x2
				PositionY, //x3
				
				Guid == null ? null : Guid.Replace("'", "''")); // x4
			
			
		}
	}

}
