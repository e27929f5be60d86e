/*
 * Maps one moving-block row of the level database: current position, start and end points,
 * velocity and a direction flag. Fill reads them from ordinals 2 to 10. The query-part properties
 * write the same nine values in that order, with ToForward as 1 or 0.
 */
using System.Data;

using UnityEngine;

using Mono.Data.Sqlite;
using System.Globalization;

public class DBDataMoveBlock : DBDataAbstract
{
	public float positionX;
	public float positionY;

    public float positionStartX;
    public float positionStartY;

    public float positionEndX;
    public float positionEndY;

    public float velocityX;
    public float velocityY;

    public bool ToForward;

    public DBDataMoveBlock()
        : base(LevelController.currentLevel)
	{
	}

    public override void Fill(SqliteDataReader reader)
	{
		base.Fill(reader); 

		positionX		 = reader.GetFloat(2);
		positionY		 = reader.GetFloat(3);
        positionStartX   = reader.GetFloat(4);
        positionStartY   = reader.GetFloat(5);
        positionEndX     = reader.GetFloat(6);
        positionEndY     = reader.GetFloat(7);
        velocityX        = reader.GetFloat(8);
        velocityY        = reader.GetFloat(9);
        // The writers below store this flag as 1 or 0.
        ToForward        = reader.GetBoolean(10);
	}

    public override string ReadyToFillParamsStringQueryPart
	{
		get
		{
			return base.ReadyToFillParamsStringQueryPart + "PositionX = {1}, PositionY = {2}, PositionStartX = '{3}', PositionStartY = {4}, PositionEndX = '{5}', PositionEndY = {6}, VelocityX = {7}, VelocityY = {8}, ToForward = {9}";
		}
	}

	public override string UpdateParamsStringQueryPart
	{
		get
        {
            // Argument 0 is level, and arguments 1 to 9 fill the appended placeholders in the same
            // order as the column list. InvariantCulture writes floats with a '.', so 0.25 comes
            // out as 0.25 rather than 0,25.
            return string.Format(CultureInfo.InvariantCulture, ReadyToFillParamsStringQueryPart,
                         level,
                         positionX,
                         positionY,
                         positionStartX,
                         positionStartY,
                         positionEndX,
                         positionEndY,
                         velocityX,
                         velocityY,
                         ToForward ? 1 : 0);

		}
	}

    public override string ParamsListStringQueryPart
    {
		get
		{
            return base.ParamsListStringQueryPart + " PositionX, PositionY, PositionStartX, PositionStartY, PositionEndX, PositionEndY, VelocityX, VelocityY, ToForward";
		}
	}

    public override string ParamsFillListStringQueryPart
    {
		get
        {
            // The base part is concatenated into the format string itself, so it must hold no
            // literal braces. {0} here is positionX, since level is not passed as an argument to
            // this format.
            return string.Format(CultureInfo.InvariantCulture, base.ParamsFillListStringQueryPart +
                "{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}",
                          positionX,
                          positionY,
                          positionStartX,
                          positionStartY,
                          positionEndX,
                          positionEndY,
                          velocityX,
                          velocityY,
                          ToForward ? 1 : 0);
		}
	}
}
