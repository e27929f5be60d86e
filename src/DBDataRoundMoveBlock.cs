/*
 * Maps one row of the level database holding a position, velocity, direction flag, block type and
 * four waypoints. Fill reads ordinals 2 to 15 and turns the last eight floats into a four-element
 * WayPoints array. Both writers flatten that array back into eight x/y columns in the same order.
 */
using System.Data  ;

using UnityEngine;

using Mono.Data.Sqlite;
using System.Globalization;

public class DBDataRoundMoveBlock : DBDataAbstract
{
	public float positionX;
	public float positionY;
	
	public float velocityX;
	public float velocityY;
	
	public bool ToForward;

    public int TypeBlock;
    /// <summary>
    /// Fill always sets exactly four points. The writers index 0 to 3, so a null or shorter array
    /// makes them throw.
    /// </summary>
    public Vector2[] WayPoints;

    public DBDataRoundMoveBlock()
        : base(LevelController.currentLevel)
	{

	}

	public override void Fill(SqliteDataReader reader)
	{
        base.Fill(reader);

		positionX	 = reader.GetFloat(2);
		positionY	 = reader.GetFloat(3);
		
		velocityX	 = reader.GetFloat(4);
		velocityY	 = reader.GetFloat(5);
		
		ToForward	 = reader.GetBoolean(6);

		TypeBlock = reader.GetInt32(7);
		// Columns pair up as x then y for each point: ordinals 8 and 9 become WayPoints[0], 10 and
		// 11 become WayPoints[1], and so on up to 14 and 15 for WayPoints[3].
		WayPoints = new Vector2[]{ new Vector2(reader.GetFloat(8), reader.GetFloat(9)),
                           new Vector2(reader.GetFloat(10), reader.GetFloat(11)),
                           new Vector2(reader.GetFloat(12), reader.GetFloat(13)),
                            new Vector2(reader.GetFloat(14), reader.GetFloat(15))
                                };

	}

    public override string ReadyToFillParamsStringQueryPart
	{
		get
		{
            return base.ReadyToFillParamsStringQueryPart + "PositionX = {1}, PositionY = {2}, VelocityX = {3}, VelocityY = {4}, ToForward = {5}, TypeBlock = {6}, Position1X = '{7}', Position1Y = {8}, Position2X = '{9}', Position2Y = {10}, Position3X = '{11}', Position3Y = {12}, Position4X = '{13}', Position4Y = {14} ";
		}
	}

	public override string UpdateParamsStringQueryPart
	{
		get
        {
			// Argument 0 is level, and arguments 1 to 14 match placeholders {1} to {14}. A new
			// column must be added to the template, this list and Fill at the same position.
			return string.Format(CultureInfo.InvariantCulture, ReadyToFillParamsStringQueryPart,
				  level,
				  positionX,
				  positionY,
				  velocityX,
				  velocityY,
				  ToForward ? 1 : 0,
				  TypeBlock,
				  WayPoints[0].x,
				  WayPoints[0].y,
				  WayPoints[1].x,
				  WayPoints[1].y,
				  WayPoints[2].x,
				  WayPoints[2].y,
				  WayPoints[3].x,
				  WayPoints[3].y);

		}
	}

    public override string ParamsListStringQueryPart
    {
		get
		{
            return base.ParamsListStringQueryPart + " PositionX, PositionY, VelocityX, VelocityY, ToForward, TypeBlock, Position1X, Position1Y, Position2X, Position2Y, Position3X, Position3Y, Position4X, Position4Y";
		}
	}

    public override string ParamsFillListStringQueryPart
    {
		get
        {
            // Fourteen values, {0} to {13}, go in column-list order. InvariantCulture keeps each
            // float's point as '.', so every coordinate stays one SQL value.
            return string.Format(CultureInfo.InvariantCulture, base.ParamsFillListStringQueryPart +
                    "{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}, {10}, {11}, {12}, {13}",
                         positionX,
                         positionY,
                         velocityX,
                         velocityY,
                         ToForward ? 1 : 0,
                         TypeBlock,
                         WayPoints[0].x,
                         WayPoints[0].y,
                         WayPoints[1].x,
                         WayPoints[1].y,
                         WayPoints[2].x,
                         WayPoints[2].y,
                         WayPoints[3].x,
                         WayPoints[3].y);
		}
	}
}
