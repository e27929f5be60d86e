/*
 * Maps one gate row of the level database to fields and back to SQL text. Fill copies the row's
 * own columns from ordinal 2 on, after base.Fill. The query-part properties build a column list, a
 * matching comma-separated values list and a "Column = value" assignment template. All three keep
 * the same column order as Fill.
 */
using Mono.Data.Sqlite;
using System.Globalization;

public class DBDataGate : DBDataAbstract
{
    /// <summary>
    /// Stored as its integer value, so manager is 0, button is 1 and gate is 2. Reordering or
    /// inserting members changes what existing rows mean.
    /// </summary>
    public enum GateClass
    {
        manager,
        button,
        gate
    }

    public float positionX;
    public float positionY;
    public GateClass Class = GateClass.manager;
    public bool IsOpen;

    public int Number;

    public DBDataGate()
        : base(LevelController.currentLevel)
    {

    }

    public override void Fill(SqliteDataReader reader)
    {
        base.Fill(reader); 

        positionX = reader.GetFloat(2);
        positionY = reader.GetFloat(3);
        Class = (GateClass) reader.GetInt32(4);
        // Any stored value other than 1, including 0 or 2, reads as closed.
        IsOpen = reader.GetInt32(5) == 1 ? true : false;
        Number = reader.GetInt32(6);
    }

    public override string ReadyToFillParamsStringQueryPart
    {
        get
        {
            return base.ReadyToFillParamsStringQueryPart + "PositionX = {1}, PositionY = {2}, Class = '{3}', IsOpen = '{4}', Number = '{5}'";
        }
    }
    public override string UpdateParamsStringQueryPart
    {
        get
        {
            return string.Format(CultureInfo.InvariantCulture, ReadyToFillParamsStringQueryPart,
                level,
                positionX, //x2
                positionY, //x3
                (int) Class, // x4 <<
                IsOpen ? 1 : 0, // x5
                Number);   // x6
        }
    }
    public override string ParamsListStringQueryPart
    {
        get
        {
            return base.ParamsListStringQueryPart + " PositionX, PositionY, Class, IsOpen, Number";
        }
    }
    public override string ParamsFillListStringQueryPart
    {
        get
        {
            return string.Format(CultureInfo.InvariantCulture, base.ParamsFillListStringQueryPart + "{0}, {1}, {2}, {3}, {4}",
                          positionX, //x2
                          positionY, //x3
                          (int) Class, // x4 <<
                          IsOpen ? 1 : 0, // x5
                          Number);

        }
    }
}
