/*
 * Tests map generation by building locations in a small world and inspecting what lands directly
 * under the Map object. MapTest sets up the database, a Map/MapController pair, and the stone,
 * box, key, item and enemy controllers. Their prefabs sit under an inactive holder, and Dispose
 * clears the static level state shared between tests. Build runs MapController.BuildMap as a
 * coroutine, stepping frames until loadingProgress reaches 100; it records each distinct progress
 * value and fails on any logged exception. MapTests then counts spawned objects per layer by row,
 * checks template cells against their designations, and checks reserved template rows and shell
 * enemy placement.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// A world with the database, the map and the spawners the generator calls; prefabs live under an
/// inactive holder, as assets do, so they don't run.
/// </summary>
public abstract class MapTest : GameTest
{
    /// <summary>
    /// GUID given to the key prefab. The two-layer test finds the box holding the key by comparing
    /// the box data's Guid with this string.
    /// </summary>
    protected const string KEY = "11111111-1111-1111-1111-111111111111";
    protected GameObject prefabs;
    protected readonly UniLocationData uni;
    protected readonly KeyBehaviour key;

    protected MapTest()
    {
        prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        // Both the current and the main level are set to 1. These are statics, so Dispose puts
        // them back to 0.
        LevelController.currentLevel = LevelController.currentMainLevel = 1;
        Create<DBController>();
        // Map and MapController share one GameObject. The frame after lets the database and map
        // start up before UniLocationData and the spawners are created.
        new GameObject("Map", typeof(Map), typeof(MapController));
        Frames(1);
        uni = Create<UniLocationData>();
        uni.prefabList = new List<PrefabLibrary.PrefabData>();
        LevelController.currentMainUniLocationData = uni;
        Create<StonesController>().stonePrefab = Prefab<DropStoneBehaviour>("Stone");
        BoxesAndChestsController boxes = Create<BoxesAndChestsController>();
        boxes.boxPrefabs = new[] { Prefab<BoxBehaviour>("Box") };
        // Assigned inline so the key field holds the very prefab the box controller uses; tests
        // hand it to layers as keyGround and keyBox.
        boxes.keyPrefabs = new[] { key = Prefab<KeyBehaviour>("Key", KEY) };
        Create<ItemsController>();
        Create<UseableItemController>();
        Create<EnemiesController>().shellEnemyPrefab = Prefab<Transform>("Shell").gameObject;
    }

    public override void Dispose()
    {
        // Base teardown runs first; the statics are then cleared so the next test starts with no
        // level, level data or main location.
        base.Dispose();
        LevelController.currentLevel = LevelController.currentMainLevel = 0;
        LevelController.currentLevelData = null;
        LevelController.currentMainUniLocationData = null;
    }

    /// <summary>
    /// Builds a prefab under the inactive holder. It returns the component the new object already
    /// has, such as Transform, otherwise adds one. When a guid is given, a GuidForObject carrying
    /// it is added first.
    /// </summary>
    protected T Prefab<T>(string name, string guid = null) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(prefabs.transform);
        if (guid != null)
            go.AddComponent<GuidForObject>().ItemGUIDString = guid;
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    protected static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    /// <summary>
    /// Only direct children of the Map object are looked at, in sibling order; objects nested
    /// deeper are not found.
    /// </summary>
    internal static List<T> OnMap<T>() where T : Component
    {
        Transform map = Map.Instance.transform;
        return Enumerable.Range(0, map.childCount).Select(i => map.GetChild(i).GetComponent<T>()).Where(c => c != null).ToList();
    }

    protected static int Row(Component c)
    {
        // Rows run down along negative y, so the row is the negated, rounded y: y -7 gives row 7.
        return -Mathf.RoundToInt(c.transform.position.y);
    }

    protected static GroundLayer Layer(int from, int to)
    {
        // Test layers start with no chest templates; a test sets them where it needs one.
        return new GroundLayer { startDepth = from, endDepth = to, chestTemplates = new GenerateTemplate[0] };
    }

    /// <summary>Runs the location's build as the level load does; the progress seen at each frame.</summary>
    protected List<int> Build(AbstractLocationData location)
    {
        // The location is made the current level data, as the level load does, before generation
        // starts.
        LevelController.currentLevelData = location;
        MapController.Instance.StartCoroutine(MapController.Instance.BuildMap(location));
        List<int> seen = new List<int>();
        // Capped at 100 frames, and it stops once progress reads 100. seen records only changes:
        // readings 51, 51, 60 give 51, 60. LastOrDefault on an empty list is 0, so a starting 0 is
        // not recorded.
        for (int i = 0; i < 100 && MapController.Instance.loadingProgress < 100; i++)
        {
            Frames(1);
            if (seen.LastOrDefault() != MapController.Instance.loadingProgress)
                seen.Add(MapController.Instance.loadingProgress);
        }
        // Any logged exception during the build fails the calling test here.
        Assert.DoesNotContain(Logs, l => l.StartsWith("Exception"));
        return seen;
    }

    /// <summary>
    /// Cells are listed row by row, with cell i at x = i % sizeX and row i / sizeX. SizeY is the
    /// count divided by sizeX, so 8 cells at width 4 give 2 rows. A null key gives an empty
    /// parameter list; otherwise the cell gets one key/value pair.
    /// </summary>
    protected static GenerateTemplate Template(int sizeX, params (GenerateTemplateDesignations typ, string key, string value)[] cells)
    {
        return new GenerateTemplate
        {
            SizeX = sizeX,
            SizeY = cells.Length / sizeX,
            chests = new ChestBehaviour[0],
            tiles = cells.Select(c => new TemplateObject { typ = c.typ, parametrs = c.key == null ? new List<KeyValuePairSer>() : new List<KeyValuePairSer> { new KeyValuePairSer { key = c.key, value = c.value } } }).ToArray()
        };
    }
}

public class MapTests : MapTest
{
    /// <summary>
    /// Template cell prefab that records loadingProgress when it is spawned. It shows at what point
    /// of the build template cells are placed.
    /// </summary>
    class ProgressProbe : ICanBeInTemplate
    {
        public static int seen;

        public override void Spawn(float posX, float posY, List<KeyValuePairSer> spawnParam = null)
        {
            seen = MapController.Instance.loadingProgress;
        }
    }

    [Fact]
    public void LocationOfTwoLayersGeneratesWithItsContentAndWalls()
    {
        LocationItemData bone = Prefab<LocationItemData>("Bone");
        ChestBehaviour chest = Prefab<ChestBehaviour>("Chest");
        AdminWallController walls = Create<AdminWallController>();
        walls.LeftWall = Prefab<SpriteRenderer>("L").gameObject;
        walls.RightWall = Prefab<SpriteRenderer>("R").gameObject;
        walls.downWall = Prefab<SpriteRenderer>("D").gameObject;
        GenerateTemplate chestRoom = Template(1, (GenerateTemplateDesignations.C, null, null));
        chestRoom.chests = new[] { chest };
        chestRoom.notRandomPos = true;
        chestRoom.notRandomPosCpprds = new Vector2(5, 7);
        // Layer 0 covers rows 0 to 4 and layer 1 rows 5 to 9. Anything at row 10 or deeper counts
        // as 2 below, and those counts must all be zero.
        GroundLayer top = Layer(0, 4), bottom = Layer(5, 9);
        // The same key prefab serves as the top layer's keyGround and the bottom layer's keyBox.
        // The checks below expect one key lying in layer 0 and one box carrying the key's guid at
        // row 5 or deeper.
        top.keyGround = bottom.keyBox = key;
        top.BlocksCount = 1;
        top.StonesCount = 2;
        bottom.StonesCount = 1;
        top.boxes = new[] { new GroundLayer.BoxTypeEntry { count = 2 } };
        bottom.boxes = new[] { new GroundLayer.BoxTypeEntry { count = 3 } };
        top.items = new[] { new ItemCountEntry { item = bone, count = 2 } };
        bottom.items = new[] { new ItemCountEntry { item = bone, count = 1 } };
        bottom.chestTemplates = new[] { chestRoom };

        List<int> progress = Build(new LocationData { Width = 12, Height = 10, layers = new[] { top, bottom } });

        // Only values from 51 on are compared; earlier progress steps are skipped.
        Assert.Equal(new[] { 51, 60, 70, 80, 100 }, progress.SkipWhile(p => p < 51));
        int[] layerOf(IEnumerable<Component> found) => found.Select(c => Row(c) <= 4 ? 0 : Row(c) <= 9 ? 1 : 2).ToArray();
        // Layer 0 expects 3 stones from its StonesCount 2 plus BlocksCount 1, and layer 1 expects
        // its single stone. Only three saved stones at level 1 are circles, matching the summed
        // StonesCount of 3.
        Assert.Equal(new[] { 3, 1, 0 }, new[] { 0, 1, 2 }.Select(l => layerOf(OnMap<DropStoneBehaviour>()).Count(x => x == l)));
        Assert.Equal(new[] { 2, 3, 0 }, new[] { 0, 1, 2 }.Select(l => layerOf(OnMap<BoxBehaviour>()).Count(x => x == l)));
        Assert.Equal(new[] { 2, 1, 0 }, new[] { 0, 1, 2 }.Select(l => layerOf(OnMap<LocationItemData>()).Count(x => x == l)));
        Assert.Equal(3, DBController.Instance.GetObjects<DBDataStone>(1).Count(s => s.Circle));
        Assert.Equal(new[] { 0 }, layerOf(OnMap<KeyBehaviour>()));
        Assert.Single(OnMap<BoxBehaviour>(), b => b.data.Guid == KEY && Row(b) >= 5);
        // With notRandomPos, the chest room sits at its given (5, 7), meaning column 5 and row 7,
        // which is world (5, -7).
        Assert.Equal(new Vector3(5, -7, 0), Assert.Single(OnMap<ChestBehaviour>()).transform.position);
        Assert.Equal(3 * 3, walls.transform.childCount);
    }

    [Fact]
    public void TemplateCellsBecomeWhatTheirDesignationsSay()
    {
        ChestBehaviour chest = Prefab<ChestBehaviour>("Chest");
        LocationItemData bone = Prefab<LocationItemData>("Bone");
        // The probe's count is static and is reset so a value from an earlier run can't pass the
        // check.
        ProgressProbe.seen = 0;
        GenerateTemplate room = Template(4,
            (GenerateTemplateDesignations.I, null, null), (GenerateTemplateDesignations.C, "index", "0"),
            (GenerateTemplateDesignations.S, null, null), (GenerateTemplateDesignations.E, null, null),
            (GenerateTemplateDesignations.B, "type", "0"), (GenerateTemplateDesignations.Bl, "admin", "1"),
            (GenerateTemplateDesignations.FF, null, null), (GenerateTemplateDesignations.G, null, null));
        room.tiles[0].prefab = Prefab<ProgressProbe>("Probe");
        room.chests = new[] { chest };

        Build(new PreCreatedLocationData { Width = 8, Height = 6, layers = new[] { Layer(0, 5) }, template = room, items = new[] { new ItemCountEntry { item = bone, count = 3 } } });

        Assert.Equal(53, ProgressProbe.seen);
        Assert.Equal(new Vector3(1, 0, 0), Assert.Single(OnMap<ChestBehaviour>()).transform.position);
        // Cells are addressed by column and row. Row 1 holds the second template row: B at (0, 1),
        // Bl at (1, 1), FF at (2, 1), G at (3, 1).
        FilledBlockController cell(int x, int y) => (FilledBlockController)Map.Instance.GetBlockController(x, y);
        // The S cell at (2, 0) marks its block as containing a stone and spawns a
        // DropStoneBehaviour there. The E cell at (3, 0) is left empty.
        Assert.Equal(ContainObjectType.Stone, cell(2, 0).ContainType);
        Assert.Equal(new Vector3(2, 0, 0), Assert.Single(OnMap<DropStoneBehaviour>()).transform.position);
        Assert.True(cell(3, 0).IsEmpty);
        Assert.Equal(new Vector3(0, -1, 0), Assert.Single(OnMap<BoxBehaviour>()).transform.position);
        // Bl with admin 1 gives an AdminStone. The C cell with index 0 put chest 0 at (1, 0), and
        // B with type 0 put a box at (0, -1).
        Assert.Equal(ContainObjectType.AdminStone, cell(1, 1).ContainType);
        Assert.True(cell(2, 1).IsFloorFall);
        // Three bones land on three different positions.
        Assert.Equal(3, OnMap<LocationItemData>().Select(i => i.transform.position).Distinct().Count());
    }

    [Fact]
    public void ReservedTemplateCellsAndShellEnemiesFollowTheRules()
    {
        LocationItemData bone = Prefab<LocationItemData>("Bone");
        // Twelve cells at width 6 make two rows: eleven G cells and one C cell, which ends up at
        // column 5 of the second row.
        GenerateTemplate reserved = Template(6, Enumerable.Repeat((GenerateTemplateDesignations.G, (string)null, (string)null), 11).Append((GenerateTemplateDesignations.C, null, null)).ToArray());
        // Placed at (0, 1), the reserved template covers rows 1 and 2 of a layer that spans rows 0
        // to 3.
        reserved.notRandomPos = reserved.blockedLayers = true;
        reserved.notRandomPosCpprds = new Vector2(0, 1);
        GroundLayer layer = Layer(0, 3);
        layer.chestTemplates = new[] { reserved };
        layer.items = new[] { new ItemCountEntry { item = bone, count = 6 } };
        GroundLayer deep = Layer(4, 8);
        deep.ShellEnemyCount = 1;

        Build(new LocationData { Width = 6, Height = 9, layers = new[] { layer, deep } });

        Assert.Empty(OnMap<ChestBehaviour>());
        // All six bones must lie on row 3, below the reserved rows.
        Assert.All(OnMap<LocationItemData>(), i => Assert.Equal(3, Row(i)));
        DBDataEnemy shell = Assert.Single(EnemiesController.Instance.enemies);
        // The cell directly under the single shell enemy must be an AdminStone.
        FilledBlockController below = (FilledBlockController)MapController.getBC((int)shell.PositionX, (int)shell.PositionY - 1);
        Assert.Equal(ContainObjectType.AdminStone, below.ContainType);
    }
}
