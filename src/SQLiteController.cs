using System.IO;
using Mono.Data.Sqlite;
using UnityEngine;

/// <summary>
/// Holds the connection to the game's database, game.db under Application.persistentDataPath. A
/// new file gets the schema that ships with the game (Database/schema.sql).
/// </summary>
public class SQLiteController
{
    private const string DB_FILE = "game.db";

    public static SQLiteController Instance = new SQLiteController();

    public static SqliteConnection dbcon;

    /// <summary>
    /// Opens the connection when it is closed or belongs to another data folder.
    /// </summary>
    public void CheckandOpenCon()
    {
        string path = Path.Combine(Application.persistentDataPath, DB_FILE);
        if (dbcon != null && dbcon.State == System.Data.ConnectionState.Open && dbcon.DataSource == path)
            return;
        if (dbcon != null)
            dbcon.Dispose();
        Directory.CreateDirectory(Application.persistentDataPath);
        bool isNew = !File.Exists(path);
        dbcon = new SqliteConnection("Data Source=" + path + ";Pooling=False");
        dbcon.Open();
        if (isNew)
        {
            using (Stream stream = typeof(SQLiteController).Assembly.GetManifestResourceStream("schema.sql"))
            using (SqliteCommand command = dbcon.CreateCommand())
            {
                command.CommandText = new StreamReader(stream).ReadToEnd();
                command.ExecuteNonQuery();
            }
        }
    }
}
