/*
 * Maps one scroll row of the level database: two float positions and a text identifier. They are
 * read from ordinals 2 to 4 after base.Fill and written back as SQL text in that same order. The
 * level is taken from LevelController.currentLevel at construction.
 */
using Mono.Data.Sqlite;
using System;
using System.Data ;
using UnityEngine;
using System.Globalization;

public class DBDataScroll : DBDataAbstract
{
    public float PositionX;
    public float PositionY;

    public string Guid;

    public DBDataScroll()
        : base(LevelController.currentLevel)
    {

    }

    public override void Fill(SqliteDataReader reader)
    {
        base.Fill(reader);

        PositionX = reader.GetFloat(2);
        PositionY = reader.GetFloat(3);
        Guid = reader.GetString(4);

    }

    public override string ReadyToFillParamsStringQueryPart
    {
        get
        {
            // The identifier is quoted here, so the writers double its single quotes: a'b becomes
            // a''b and stays one literal. A null identifier formats as empty text, stored as ''.
            return base.ReadyToFillParamsStringQueryPart + "PositionX = {1}, PositionY = {2}, Guid = '{3}'";
        }
    }
    public override string UpdateParamsStringQueryPart
    {
        get
        {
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
