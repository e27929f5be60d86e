/*
 * Maps one tunnel row of the level database and migrates its table. Fill reads position, class,
 * element number and an Opened flag from ordinals 2 to 6, and the writers emit the same values in
 * that column order. UpdateTable runs the base step and then CheckUpdate1. CheckUpdate1 rebuilds
 * the table when a ByedTypes column is present and adds the Opened column when it is missing.
 */
using Mono.Data.Sqlite;
using System;
using System.Data ;
using UnityEngine;
using System.Globalization;

[System.Serializable]
public class DBDataTunnel : DBDataAbstract
{
    /// <summary>
    /// Stored as its integer value, so manager is 0 and gate is 1. Member order must not change.
    /// </summary>
    public enum TunnelClass
    {
        manager,
        gate
    }

    public float positionX;
    public float positionY;

    public int NumElement;
    
    public TunnelClass Class = TunnelClass.manager;

	public bool Opened;

    public DBDataTunnel()
        : base(LevelController.currentLevel)
    {

    }

    public override void Fill(SqliteDataReader reader)
    {
        base.Fill(reader);

        positionX = reader.GetFloat(2);
        positionY = reader.GetFloat(3);
        
        Class = (TunnelClass)reader.GetInt32(4);

        NumElement = reader.GetInt32(5);
		
		// Any exception from reading ordinal 6 is swallowed. Opened then keeps its current value,
		// which is false on a fresh object, and the rest of the row still loads.
		try
		{
		Opened = reader.GetBoolean(6);
		}
		catch (Exception)
		{
		}
    }

    public override string ReadyToFillParamsStringQueryPart
    {
        get
        {
            return base.ReadyToFillParamsStringQueryPart + "PositionX = {1}, PositionY = {2}, Class = {3}, NumElement = {4}, Opened = {5}";
        }
    }
    public override string UpdateParamsStringQueryPart
    {
        get
        {
            // Argument 0 is level, then {1} to {5}. Class and Opened go in as integers, with 0 or
            // 1 for the flag.
            return string.Format(CultureInfo.InvariantCulture, ReadyToFillParamsStringQueryPart,
                   level,     // x1 <<
                   positionX, //x2
                   positionY, //x3

                   (int)Class, // x4 <<
                   NumElement, // x5
				   Opened?1:0
                   );
        }
    }
    public override string ParamsListStringQueryPart
    {
        get
        {
            return base.ParamsListStringQueryPart + " PositionX, PositionY, Class, NumElement, Opened";
        }
    }
    public override string ParamsFillListStringQueryPart
    {
        get
        {
                    return string.Format(CultureInfo.InvariantCulture, base.ParamsFillListStringQueryPart + "{0}, {1}, {2}, {3}, {4}",
                       positionX, //x2
                       positionY, //x3

                       (int)Class, // x4 <<
                       NumElement, // x5
					   Opened?1:0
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
                command.CommandText = "pragma table_info(DBDataTunnel)";
                command.Prepare();

                SqliteDataReader reader = command.ExecuteReader();

                while (reader.Read())
                {
                    if (reader.GetString(1) == "ByedTypes")
                    {
                        isUpdated = true;
                    }
                }

                reader.Dispose();
            }

            // If a ByedTypes column exists, Update1 drops and recreates the table without it,
            // discarding every stored tunnel row.
            if (isUpdated == true)
            {
                Update1();
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }

        // Repeats the ByedTypes check. When the first block has already rebuilt the table, this
        // scan finds no such column and Update1 does not run again.
        try
        {
            SQLiteController.Instance.CheckandOpenCon();

            bool isUpdated = false;
            using (SqliteCommand command = SQLiteController.dbcon.CreateCommand())
            {
                command.CommandText = "pragma table_info(DBDataTunnel)";
                command.Prepare();

                SqliteDataReader reader = command.ExecuteReader();

                while (reader.Read())
                {
                    if (reader.GetString(1) == "ByedTypes")
                    {
                        isUpdated = true;
                    }
                }

                reader.Dispose();
            }

            if (isUpdated == true)
            {
                Update1();
            }

            isUpdated = false;
            using (SqliteCommand command = SQLiteController.dbcon.CreateCommand())
            {
                command.CommandText = "pragma table_info(DBDataTunnel)";
                command.Prepare();

                SqliteDataReader reader = command.ExecuteReader();

                while (reader.Read())
                {
                    if (reader.GetString(1) == "ByedTypes")
                    {
                        isUpdated = true;
                    }
                }

                reader.Dispose();
            }
																													
			// Nested so that a failure while adding Opened is logged by its own catch. The outer
			// catch covers the earlier steps in this block.
			try
            {
                SQLiteController.Instance.CheckandOpenCon();

                // The flag starts true and is cleared when Opened is found, so true here means the
                // column still has to be added.
                bool isUpdated3 = true;
                using (SqliteCommand command = SQLiteController.dbcon.CreateCommand())
                {
                    command.CommandText = "pragma table_info(DBDataTunnel)";
                    command.Prepare();

                    SqliteDataReader reader = command.ExecuteReader();

                    while (reader.Read())
                    {
                        if (reader.GetString(1) == "Opened")
                        {
                            isUpdated3 = false;
                        }
                    }

                    reader.Dispose();
                }

                // After an Update1 rebuild, the new table already has Opened, so this ALTER is
                // skipped. Older tables get NULL in the new column, which Fill's try handles.
                if (isUpdated3 == true)
                {
                    using (SqliteCommand command = SQLiteController.dbcon.CreateCommand())
                    {
                        command.CommandText = "alter table DBDataTunnel add column [Opened] BOOLEAN NULL";

                        command.Prepare();
                        command.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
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
            // Dropping first lets the CREATE TABLE IF NOT EXISTS below build the new schema
            // instead of keeping the old table.
            command.CommandText = "drop table [DBDataTunnel];";

            command.Prepare();
            command.ExecuteScalar();
        }




        using (SqliteCommand command =
           SQLiteController.dbcon.CreateCommand())
        {


            // Table positions 2 to 6 here, PositionX through Opened, match the ordinals Fill
            // reads.
            command.CommandText = "CREATE TABLE IF NOT EXISTS [DBDataTunnel] ([OID] INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,[Level] INTEGER NULL,[PositionX] FLOAT NULL,[PositionY] FLOAT NULL,[Class] INTEGER NULL,[NumElement] INTEGER NULL,[Opened] BOOLEAN  NULL);";

            command.Prepare();

            command.ExecuteScalar();
        }
    }
}
