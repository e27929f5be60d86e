/*
 * Maps one thicket row of the level database to a float position read from ordinals 2 and 3. It
 * writes that position back as SQL text in the same order, with the level from
 * LevelController.currentLevel.
 */
using System.Data  ;

using UnityEngine;

using Mono.Data.Sqlite;
using System.Globalization;

public class DBDataThicket : DBDataAbstract
{
	public float positionX;
	public float positionY;

    public DBDataThicket()
        : base(LevelController.currentLevel)
	{

	}

	public override void Fill(SqliteDataReader reader)
	{
		base.Fill(reader); 

		positionX  	= reader.GetFloat(2);
		positionY	= reader.GetFloat(3);
	}

    public override string ReadyToFillParamsStringQueryPart
	{
		get
		{
			return base.ReadyToFillParamsStringQueryPart + "PositionX = {1}, PositionY = {2}";
		}
	}
    
	public override string UpdateParamsStringQueryPart
	{
		get
		{
			// level is argument 0, so the appended placeholders are {1} and {2}. InvariantCulture
			// writes 2.5 as 2.5, not 2,5.
			return string.Format(CultureInfo.InvariantCulture, ReadyToFillParamsStringQueryPart,
				     	level,     // x1 <<
						positionX, //x2
						positionY  //x3
					);
		}
	}
	
	public override string ParamsListStringQueryPart
    {
		get
		{
			return base.ParamsListStringQueryPart + " PositionX, PositionY";
		}
	}
	
    public override string ParamsFillListStringQueryPart
    {
		get
		{
			return string.Format(CultureInfo.InvariantCulture, base.ParamsFillListStringQueryPart + "{0}, {1}", 
				positionX, //x2
				positionY
				);
		}
	}
}
