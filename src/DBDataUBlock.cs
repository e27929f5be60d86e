using System;
using System.Data;

using UnityEngine;

using Mono.Data.Sqlite;
using System.Globalization;
[Serializable]
public class DBDataUBlock : DBDataAbstract
{
    public int PositionX;
    public int PositionY;

    public bool IsDigable;
    public BlockType BlockType;
    public string Flags;

    public string RndSprites;
    
    public bool IsFloorFall;

	/// <summary>
	/// Sets level explicitly. The parameterless constructor below leaves level at whatever the base
	/// gives, unlike the records here that pass LevelController.currentLevel.
	/// </summary>
	public DBDataUBlock(int level)
	{
        
		this.level = level;
	}
    public DBDataUBlock(){}

    public override void Fill(SqliteDataReader reader)
	{
		base.Fill(reader); 

		// Positions are stored and read as integers here, not floats.
		PositionX	= reader.GetInt32(2);
		PositionY	= reader.GetInt32(3);
		IsDigable	= reader.GetBoolean(4);
        BlockType = (BlockType)reader.GetInt32(5);
		Flags       = reader.GetString(6);
		RndSprites  = reader.GetString(7);
        // Rows written before IsFloorFall existed hold NULL here. Skipping the read keeps the
        // field false on a fresh object.
        if (reader.GetValue(8) != DBNull.Value)
        {
            IsFloorFall = reader.GetBoolean(8);
        }
	}
	
	public override string ReadyToFillParamsStringQueryPart
	{
		get
		{
			return base.ReadyToFillParamsStringQueryPart + "PositionX = {1}, PositionY = {2}, IsDigable ={3}, BlockType = {4}, Flags = '{5}', RndSprites = '{6}', IsFloorFall = {7}";
		}
	}

	public override string UpdateParamsStringQueryPart
	{
		get
        {
			// Argument 0 is level, then {1} to {7}. Doubling single quotes keeps Flags and
			// RndSprites as one literal each, so a'b becomes a''b, and null formats as empty text.
			return string.Format(CultureInfo.InvariantCulture, ReadyToFillParamsStringQueryPart,
				     	level,     // x1 <<
						PositionX, //x2
						PositionY, //x3
				
						IsDigable?1:0, // x4
						(int)this.BlockType,  // x5
						Flags == null ? null : Flags.Replace("'", "''"),
						RndSprites == null ? null : RndSprites.Replace("'", "''"),
                 IsFloorFall?1:0
					);
		}
	}

    public override string ParamsListStringQueryPart
    {
		get
		{
			return base.ParamsListStringQueryPart + " PositionX, PositionY, IsDigable, BlockType, Flags, RndSprites, IsFloorFall";
		}
	}

	public override string ParamsFillListStringQueryPart
	{
		get
        {
			return string.Format(CultureInfo.InvariantCulture, base.ParamsFillListStringQueryPart + "{0}, {1}, {2}, {3}, '{4}', '{5}', {6}",
         					PositionX, //x2
						    PositionY, //x3
				
						    IsDigable?1:0, // x4
						    (int)this.BlockType,  // x5
						    Flags == null ? null : Flags.Replace("'", "''"),
						    RndSprites == null ? null : RndSprites.Replace("'", "''"),
                IsFloorFall?1:0
            );

        }
    }
    public override void UpdateTable()
    {
        base.UpdateTable();
        CheckUpdate1();
    }
    private void CheckUpdate1()
    {
        try
        {
            SQLiteController.Instance.CheckandOpenCon();

            bool isUpdated = false;
            using (SqliteCommand command = SQLiteController.dbcon.CreateCommand())
            {
                command.CommandText = "pragma table_info(DBDataUBlock)";
                command.Prepare();


                SqliteDataReader reader = command.ExecuteReader();



                while (reader.Read())
                {
                    if (reader.GetString(1) == "IsFloorFall")
                    {
                        isUpdated = true;
                    }

                }


                if (isUpdated == false)
                {
                    Update1();
                }
                reader.Dispose();
            }

        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
    }


    private void Update1()
    {
        using (SqliteCommand command = SQLiteController.dbcon.CreateCommand())
        {
            // The new column has no NOT NULL or default, so existing rows get NULL, which Fill's
            // DBNull check covers.
            command.CommandText = "alter table DBDataUBlock add column [IsFloorFall] BOOLEAN";
           
            command.Prepare();
            command.ExecuteNonQuery();
        }

    }

}
