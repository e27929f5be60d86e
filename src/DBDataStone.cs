using System;
using System.Data;
using UnityEngine;
using Mono.Data.Sqlite;
using System.Globalization;
[Serializable]
public class DBDataStone : DBDataAbstract
{
    public float PositionX;
    public float PositionY;
      public bool Circle ;
    public string Sprite;
    
     public bool IsAdmin;
     public bool IsUnDestroy;
     public bool IsFullUndigableAdmin;



	public DBDataStone():base(LevelController.currentLevel)
	{
        
	}

	public override void Fill(SqliteDataReader reader)
	{
        base.Fill(reader); 

		PositionX	= reader.GetFloat(2);
		PositionY	= reader.GetFloat(3);
        Circle = reader.GetBoolean(4);
        Sprite = reader.GetString(5);
         IsAdmin = reader.GetBoolean(6);
        // Rows that predate the added columns hold NULL here. The check skips the read, so the
        // flag keeps its current value, which is false on a fresh object.
        if (reader.GetValue(7) != DBNull.Value)
        {
            IsFullUndigableAdmin = reader.GetBoolean(7);
        }
        if (reader.GetValue(8) != DBNull.Value)
        {
            IsUnDestroy = reader.GetBoolean(8);
        }
	}
	
	public override string ReadyToFillParamsStringQueryPart
	{
		get
		{
			return base.ReadyToFillParamsStringQueryPart + "PositionX = {1}, PositionY = {2}, Circle = {3}, Sprite = '{4}', IsAdmin = {5}, IsFullUndigableAdmin = {6}, IsUnDestroy = {7}";
		}
	}
    public override string UpdateParamsStringQueryPart
	{
		get
		{
			// Argument 0 is level, then {1} to {7}. Single quotes are doubled so the sprite text
			// stays one quoted literal, and a null sprite formats as empty text.
			return string.Format(CultureInfo.InvariantCulture, ReadyToFillParamsStringQueryPart,
             	level,     // x1 <<
				PositionX, //x2
				PositionY, //x3
				
				Circle?1:0, // x4
				Sprite == null ? null : Sprite.Replace("'", "''"),  // x5
				          
				IsAdmin?1:0,
                IsFullUndigableAdmin ? 1 : 0,
                IsUnDestroy ? 1 : 0
				
			);
		}
	}
	public override string ParamsListStringQueryPart
	{
		get
		{
			return base.ParamsListStringQueryPart + " PositionX, PositionY, Circle, Sprite, IsAdmin,IsFullUndigableAdmin, IsUnDestroy";
		}
	}
	public override string ParamsFillListStringQueryPart
	{
		get
		{
			return string.Format(CultureInfo.InvariantCulture, base.ParamsFillListStringQueryPart + "{0}, {1}, {2}, '{3}', {4}, {5}, {6}", 
				PositionX, //x2
				PositionY, //x3
				
				Circle?1:0,    //x4
				Sprite == null ? null : Sprite.Replace("'", "''"),    //x5
				
				IsAdmin?1:0, 
                IsFullUndigableAdmin ? 1 : 0,
                IsUnDestroy ? 1 : 0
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
            bool isUpdated2 = false;
            using (SqliteCommand command = SQLiteController.dbcon.CreateCommand())
            {
                command.CommandText = "pragma table_info(DBDataStone)";
                command.Prepare();


                SqliteDataReader reader = command.ExecuteReader();



                // Each row describes one column, and ordinal 1 is its name. The == test is
                // case-sensitive, so it matches only the exact spellings the two ALTER statements
                // use.
                while (reader.Read())
                {
                    if (reader.GetString(1) == "IsFullUndigableAdmin")
                    {
                        isUpdated = true;
                    }
                    if (reader.GetString(1) == "isUnDestroy")
                    {
                        isUpdated2 = true;
                    }

                }


                // Each missing column is added on its own, so a table that already has one of them
                // still gets the other.
                if (isUpdated == false)
                {
                    Update1();
                }
                if (isUpdated2 == false)
                {
                    Update1_1();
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
            // Existing rows get NULL in the new column, which Fill's DBNull check handles.
            command.CommandText = "alter table DBDataStone add column [IsFullUndigableAdmin] BOOLEAN NULL";
           
            command.Prepare();
            command.ExecuteNonQuery();
        }

    }

    private void Update1_1()
    {
        using (SqliteCommand command = SQLiteController.dbcon.CreateCommand())
        {
            command.CommandText = "alter table DBDataStone add column [isUnDestroy] BOOLEAN NULL";

            command.Prepare();
            command.ExecuteNonQuery();
        }

    }
}
