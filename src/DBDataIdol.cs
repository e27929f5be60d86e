/*
 * Maps one idol row of the level database to fields and back to SQL text. Fill reads position,
 * type and two graphic choices from ordinal 2 on. The query-part properties write the same values
 * in the same column order, with enums as their integer values.
 */
using System;
using System.Data  ;

using UnityEngine;

using Mono.Data.Sqlite;
using System.Globalization;

public class DBDataIdol : DBDataAbstract
{
	public float positionX;
	public float positionY;
	
	public DiggyDog.EnemyObject.Idol.IdolType type;
	
	public DiggyDog.EnemyObject.Idol.GraphicVector graphicBody;
	public DiggyDog.EnemyObject.Idol.GraphicVector sideBody;

    public DBDataIdol()
		: base(LevelController.currentLevel)
	{

	}

	public override void Fill(SqliteDataReader reader)
	{
		base.Fill(reader); 
		
		positionX  	= reader.GetFloat(2);
		positionY	= reader.GetFloat(3);
		
		type = (DiggyDog.EnemyObject.Idol.IdolType) reader.GetInt32(4);
		
		// Body and side graphics share the GraphicVector enum but sit in separate columns, 5 and
		// 6.
		graphicBody = (DiggyDog.EnemyObject.Idol.GraphicVector) reader.GetInt32(5);
		sideBody	= (DiggyDog.EnemyObject.Idol.GraphicVector) reader.GetInt32(6);
	}

    public override string ReadyToFillParamsStringQueryPart
	{
		get
		{
			return base.ReadyToFillParamsStringQueryPart + "PositionX = {1}, PositionY = {2}, Type = '{3}', GraphicBody = '{4}', SideBody = '{5}'";
		}
	}
	public override string UpdateParamsStringQueryPart
	{
		get
		{
			// level is format argument 0, which is why the placeholders this class appends start
			// at {1}. InvariantCulture keeps a '.' decimal separator, so 1.5 is written as 1.5
			// rather than 1,5, which SQL would read as two values.
			return string.Format(CultureInfo.InvariantCulture, ReadyToFillParamsStringQueryPart,
             	level,     // x1 <<
				positionX, //x2
				positionY, //x3
				
				(int) type,       // x4 <<
				(int) graphicBody,  // x5
				(int) sideBody); // x6 
		}
	}
	public override string ParamsListStringQueryPart
    {
		get
		{
			return base.ParamsListStringQueryPart + " PositionX, PositionY, Type, GraphicBody, SideBody";
		}
	}
    public override string ParamsFillListStringQueryPart
    {
		get
		{
			return string.Format(CultureInfo.InvariantCulture, base.ParamsFillListStringQueryPart + "{0}, {1}, {2}, {3}, {4}",
           		positionX, //x2
				positionY, //x3
				
				(int) type,       // x4 <<
				(int) graphicBody,  // x5
				(int) sideBody); // x6
		}
	}
}
