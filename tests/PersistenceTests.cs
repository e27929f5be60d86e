/*
 * Tests the SQLite persistence behind DBController. Records are written per level and read back
 * with their values, a written record is updated in place, and a deleted one is removed.
 * Parameters hold plain values and a serialised object, and table upgrades add or rebuild columns
 * on an older schema. The launch counter and game version survive a restart, and prefabs are found
 * by their GuidForObject. StartDB creates the controller and runs a frame before use. Sql and
 * Columns go straight to SQLiteController's connection to set up old schemas and list columns.
 */
using System.Collections.Generic;
using System.Globalization;
using Mono.Data.Sqlite;
using UnityEngine;
using Xunit;

public class PersistenceTests : GameTest
{
    DBController StartDB()
    {
        // The frame after creation lets the controller start up before tests read or write.
        DBController db = Create<DBController>();
        Frames(1);
        return db;
    }

    static void Sql(string text)
    {
        // Opens the connection if needed. The text may hold several statements separated by
        // semicolons, as the upgrade tests use to drop, create and insert at once.
        SQLiteController.Instance.CheckandOpenCon();
        using (SqliteCommand command = SQLiteController.dbcon.CreateCommand())
        {
            command.CommandText = text;
            command.ExecuteNonQuery();
        }
    }

    static List<string> Columns(string table)
    {
        List<string> names = new List<string>();
        using (SqliteCommand command = SQLiteController.dbcon.CreateCommand())
        {
            command.CommandText = "pragma table_info(" + table + ")";
            using (SqliteDataReader reader = command.ExecuteReader())
                while (reader.Read())
                    names.Add(reader.GetString(1));
        }
        return names;
    }

    [Fact]
    public void RecordsWrittenAreReadBackWithTheirValues()
    {
        // Records written while the level is 3 are returned by GetObjects(3). The stone written
        // after switching to level 4 only shows in the unfiltered GetObjects.
        LevelController.currentLevel = 3;
        DBController db = StartDB();
        // The quote in "Dog's", and later in "l't", checks that text values survive being written.
        // IsFullUndigableAdmin is left unset and must read back false.
        db.AddObject(new DBDataStone { PositionX = 1.5f, PositionY = -2f, Circle = true, Sprite = "Dog's", IsAdmin = true, IsUnDestroy = true });
        db.AddObject(new DBDataUBlock(3) { PositionX = 4, PositionY = 5, IsDigable = true, Flags = "l't", RndSprites = "a", IsFloorFall = true });
        // A zero waypoint sits between others, and the fourth point must still read back as (7,
        // 8).
        db.AddObject(new DBDataRoundMoveBlock { positionX = 1, TypeBlock = 2, ToForward = true, WayPoints = new[] { new Vector2(1, 2), new Vector2(3, 4), Vector2.zero, new Vector2(7, 8) } });
        db.AddObject(new DBDataGate { positionX = 2, Class = DBDataGate.GateClass.button, IsOpen = true, Number = 7 });
        db.AddObject(new DBDataTunnel { NumElement = 3, Class = DBDataTunnel.TunnelClass.gate, Opened = true });
        db.AddObject(new DBDataDoor { PositionX = 2, Guid = "g", IsClosed = true });
        // Written with false as the second argument, this stone still counts: level 3 holds two
        // stones, three in all with the level-4 one.
        db.AddObject(new DBDataStone(), false);
        LevelController.currentLevel = 4;
        db.AddObject(new DBDataStone { Sprite = "other" });

        DBDataStone stone = db.GetObjects<DBDataStone>(3)[0];
        Assert.Equal(new object[] { 1.5f, -2f, true, "Dog's", true, false, true }, new object[] { stone.PositionX, stone.PositionY, stone.Circle, stone.Sprite, stone.IsAdmin, stone.IsFullUndigableAdmin, stone.IsUnDestroy });
        Assert.Equal(2, db.GetObjects<DBDataStone>(3).Count);
        Assert.Equal(3, db.GetObjects<DBDataStone>().Count);
        DBDataUBlock block = db.GetObjects<DBDataUBlock>(3)[0];
        Assert.Equal(new object[] { 4, 5, true, "l't", "a", true }, new object[] { block.PositionX, block.PositionY, block.IsDigable, block.Flags, block.RndSprites, block.IsFloorFall });
        Assert.Equal(new Vector2(7, 8), db.GetObjects<DBDataRoundMoveBlock>()[0].WayPoints[3]);
        DBDataGate gate = db.GetObjects<DBDataGate>()[0];
        Assert.Equal(new object[] { 2f, DBDataGate.GateClass.button, true, 7 }, new object[] { gate.positionX, gate.Class, gate.IsOpen, gate.Number });
        DBDataTunnel tunnel = db.GetObjects<DBDataTunnel>()[0];
        Assert.Equal(new object[] { 3, DBDataTunnel.TunnelClass.gate, true }, new object[] { tunnel.NumElement, tunnel.Class, tunnel.Opened });
        Assert.True(db.GetObjects<DBDataDoor>(3)[0].IsClosed);
    }

    [Fact]
    public void FractionsAreWrittenAndUpdatedUnderADecimalCommaCulture()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        // de-DE writes fractions with a decimal comma, so 1.5 formats as "1,5". The culture is
        // restored in finally so later tests run under the original one.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            DBController db = StartDB();
            DBDataStone stone = new DBDataStone { PositionX = 1.5f };
            // Each record is written twice, the second time after a change or unchanged. The
            // values read back must match what was set.
            db.AddObject(stone);
            stone.PositionY = -2.25f;
            db.AddObject(stone);
            DBDataMoveBlock block = new DBDataMoveBlock { positionX = 0.5f, velocityY = -0.5f };
            db.AddObject(block);
            db.AddObject(block);
            db.AddObject(new DBDataIdol { positionY = -2.5f });
            db.AddObject(new DBDataGate { positionX = 3.5f });
            db.AddObject(new DBDataTunnel { positionY = -4.5f });
            stone = db.GetObjects<DBDataStone>()[0];
            block = db.GetObjects<DBDataMoveBlock>()[0];
            Assert.Equal(new[] { 1.5f, -2.25f, 0.5f, -0.5f, -2.5f, 3.5f, -4.5f }, new[] { stone.PositionX, stone.PositionY, block.positionX, block.velocityY,
                db.GetObjects<DBDataIdol>()[0].positionY, db.GetObjects<DBDataGate>()[0].positionX, db.GetObjects<DBDataTunnel>()[0].positionY });
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void ARecordWrittenAgainIsUpdatedAndADeletedOneGoes()
    {
        DBController db = StartDB();
        DBDataStone stone = new DBDataStone { Sprite = "a" };
        db.AddObject(stone);
        stone.Sprite = "b";
        // Writing the same instance again updates it rather than inserting, leaving one stone
        // whose Sprite is "b". After AddToDeletableList, no stone remains.
        db.AddObject(stone);
        Assert.Equal("b", Assert.Single(db.GetObjects<DBDataStone>()).Sprite);
        db.AddToDeletableList(stone);
        Assert.False(db.GetObjectsAny<DBDataStone>());
    }

    [Fact]
    public void ParametersKeepValuesAndObjects()
    {
        DBController db = StartDB();
        // Id 4900 with 2 has no row yet, so the lookup gives null.
        Assert.Null(db.GetParamData(4900, 2));
        DBParametrData param = new DBParametrData(4900, 2) { IntValue = 5, StringValue = "1:2", BoolValue = true, DateTimeValue = new System.DateTime(2026, 1, 2, 3, 4, 5, System.DateTimeKind.Utc) };
        // The object is stored with its type name and must come back as a DBDataPortal through
        // ObjectValue.
        param.SetObjectContinedObject(new DBDataPortal { COLLECTED_PARTS_PARAM_ID = new[] { "x" } }, typeof(DBDataPortal).ToString());
        db.AddObject(param, false);
        DBParametrData read = db.GetParamData(4900, 2);
        Assert.Equal(new object[] { 5, "1:2", true, param.DateTimeValue }, new object[] { read.IntValue, read.StringValue, read.BoolValue, read.DateTimeValue });
        Assert.Equal("x", ((DBDataPortal)read.ObjectValue).COLLECTED_PARTS_PARAM_ID[0]);
    }

    [Fact]
    public void StoneUpgradeAddsTheLateColumnsOnce()
    {
        // Older layout: seven columns, OID through IsAdmin, and one row.
        Sql("DROP TABLE DBDataStone; CREATE TABLE [DBDataStone] ([OID] INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT, [Level] INTEGER NULL, [PositionX] FLOAT NULL, [PositionY] FLOAT NULL, [Circle] BOOLEAN NULL, [Sprite] TEXT NULL, [IsAdmin] BOOLEAN NULL);" +
            "INSERT INTO DBDataStone (Level, PositionX, PositionY, Circle, Sprite, IsAdmin) VALUES (0, 1, 2, 1, 's', 1);");
        // Running the upgrade twice must add the two late columns once only: 7 + 2 = 9 columns,
        // with the new ones at indices 7 and 8.
        new DBDataStone().UpdateTable();
        new DBDataStone().UpdateTable();
        Assert.Equal(new[] { "IsFullUndigableAdmin", "isUnDestroy" }, Columns("DBDataStone").GetRange(7, 2));
        Assert.Equal(9, Columns("DBDataStone").Count);
        // The old row keeps IsAdmin, and both added flags read false; no error may be logged.
        DBDataStone old = StartDB().GetObjects<DBDataStone>()[0];
        Assert.True(old.IsAdmin);
        Assert.False(old.IsFullUndigableAdmin || old.IsUnDestroy);
        Assert.DoesNotContain(Logs, l => l.StartsWith("Error"));
    }

    [Fact]
    public void TunnelAndBlockUpgradesRebuildAndAddColumns()
    {
        // Older tunnel table with ByedTypes and none of Class, NumElement or Opened, plus an
        // eight-column block table with one row.
        Sql("DROP TABLE DBDataTunnel; CREATE TABLE [DBDataTunnel] ([OID] INTEGER PRIMARY KEY AUTOINCREMENT, [Level] INTEGER, [PositionX] FLOAT, [PositionY] FLOAT, [ByedTypes] TEXT);" +
            "DROP TABLE DBDataUBlock; CREATE TABLE [DBDataUBlock] ([OID] INTEGER PRIMARY KEY AUTOINCREMENT, [Level] INTEGER, [PositionX] INTEGER, [PositionY] INTEGER, [IsDigable] BOOLEAN, [BlockType] INTEGER, [Flags] TEXT, [RndSprites] TEXT);" +
            "INSERT INTO DBDataUBlock (Level, PositionX, PositionY, IsDigable, BlockType, Flags, RndSprites) VALUES (0, 1, 2, 1, 0, 'f', 'r');");
        new DBDataTunnel().UpdateTable();
        new DBDataUBlock().UpdateTable();
        // The tunnel table is rebuilt to exactly these columns, dropping ByedTypes. The block
        // table gains IsFloorFall as its ninth column, and the old row reads it as false.
        Assert.Equal(new[] { "OID", "Level", "PositionX", "PositionY", "Class", "NumElement", "Opened" }, Columns("DBDataTunnel"));
        Assert.Equal("IsFloorFall", Columns("DBDataUBlock")[8]);
        Assert.False(StartDB().GetObjects<DBDataUBlock>()[0].IsFloorFall);
    }

    [Fact]
    public void LaunchCounterAndGameVersionOutliveARestart()
    {
        DBController db = StartDB();
        // The first start counts one launch and stores GAME_VERSION as the saved version.
        Assert.Equal(1, DBController.GetLaunchCounter());
        Assert.Equal(DBController.GAME_VERSION, db.GetGameVersion());
        DBParametrData version = db.GetParamData((int)ParametrID.GAME_VERSION);
        version.IntValue = 2256;
        db.AddObject(version);

        // After the restart, the counter reads 2 and the version is the saved 2256, not the
        // constant.
        NewRun();
        db = StartDB();
        Assert.True(db.IsInit());
        Assert.Equal(2, DBController.GetLaunchCounter());
        Assert.Equal(2256, db.GetGameVersion());
    }

    [Fact]
    public void PrefabsAreFoundByTheirGuid()
    {
        GameObject empty = new GameObject("empty");
        // A GuidForObject without an id logs that it generated one.
        empty.AddComponent<GuidForObject>();
        Assert.Contains(Logs, l => l.EndsWith("Generate GUID for prefab!"));

        GameObject prefab = new GameObject("prefab");
        prefab.SetActive(false);
        prefab.AddComponent<GuidForObject>().ItemGUIDString = "0f8fad5b-d9cb-469f-a165-70867728950e";
        GameObject other = new GameObject("other");
        // Search returns the object whose GuidForObject id matches, and nothing for a string that
        // is not a guid.
        Assert.Same(prefab, PrefabSearcher.Search(new[] { other, prefab }, "0f8fad5b-d9cb-469f-a165-70867728950e"));
        Assert.Null(PrefabSearcher.Search(new[] { other, prefab }, "not a guid"));
    }

    const string GUID = "0f8fad5b-d9cb-469f-a165-70867728950e";

    /// <summary>
    /// NoInlining keeps the array built in SearchOnce inside that call, so once it returns nothing
    /// in the test holds that list and GC.Collect can reclaim it.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static void SearchOnce(GameObject prefab)
    {
        Assert.Same(prefab, ExPrefabSearcher.Search(new[] { prefab }, GUID));
    }

    [Fact]
    public void TheListCacheOutlivesACollectedListAndKeepsTwoLists()
    {
        GameObject prefab = new GameObject("prefab");
        prefab.AddComponent<GuidForObject>().ItemGUIDString = GUID;
        SearchOnce(prefab);
        System.GC.Collect();
        GameObject[] first = { prefab }, second = { prefab };
        // After the collection, searches with two new arrays both still find the prefab.
        Assert.Same(prefab, ExPrefabSearcher.Search(first, GUID));
        Assert.Same(prefab, ExPrefabSearcher.Search(second, GUID));
        Assert.Null(ExPrefabSearcher.Search(first, System.Guid.Empty));
    }
}
