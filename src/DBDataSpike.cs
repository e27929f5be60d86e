/*
 * Maps one spike row of the level database: a float position and a SpikesType stored as its
 * integer value. They are read from ordinals 2 to 4 and written back as SQL text in the same
 * column order.
 */
using DiggyDog.Spikes;
using System;
using System.Data ;
using UnityEngine;

using Mono.Data.Sqlite;
using System.Globalization;

public class DBDataSpike : DBDataAbstract
{
	public float positionX;
	public float positionY;
	
	public SpikesType type;

    public DBDataSpike()
        : base(LevelController.currentLevel)
	{

	}

	public override void Fill(SqliteDataReader reader)
	{
		base.Fill(reader); 
		
		positionX  	= reader.GetFloat(2);
		positionY	= reader.GetFloat(3);
			
		// Any integer casts without a range check, so a stored value outside SpikesType yields an
		// unnamed enum value instead of an error.
		type   = (SpikesType) reader.GetInt32(4);
	}

	public override string ReadyToFillParamsStringQueryPart
	{
		get
		{
			return base.ReadyToFillParamsStringQueryPart + "PositionX = {1}, PositionY = {2}, Type = '{3}'";
		}
	}
    public override string UpdateParamsStringQueryPart
	{
		get
		{
				return string.Format(CultureInfo.InvariantCulture, ReadyToFillParamsStringQueryPart,
             	level,     // x1 <<
				positionX, //x2
				positionY, //x3
				
				(int) type);       // x4 <<

		}
	}
	public override string ParamsListStringQueryPart
    {
		get
		{
				return base.ParamsListStringQueryPart + " PositionX, PositionY, Type";
		}
	}
    public override string ParamsFillListStringQueryPart
    {
		get
		{
				return string.Format(CultureInfo.InvariantCulture, base.ParamsFillListStringQueryPart + "{0}, {1}, {2}",
				positionX, //x2
				positionY, //x3
				
				(int) type);       // x4 <<

		}
	}
}
