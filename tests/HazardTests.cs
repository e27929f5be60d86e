/*
 * Covers map hazards: the danger door's damage, the round block's track through save, load and
 * generation, the thicket through generation, rebuild and a TNT blast, an enemy setting off TNT
 * through its trigger, and falling stone debris. RoundBlockPrefab registers a Round prefab under
 * PrefabType.moveRoundBlock with a rigidbody, a spike child and an empty track. Points turns a
 * flat list of coordinates into vectors.
 */
using System.Linq;
using DiggyDog.EnemyObject.DangerDoor;
using DiggyDog.EnemyObject.MoveRoundBlock;
using DiggyDog.EnemyObject.Thicket;
using UnityEngine;
using Xunit;

public class HazardTests : MapTest
{
    MoveRoundBlock RoundBlockPrefab()
    {
        MoveRoundBlock prefab = Prefab<MoveRoundBlock>("Round");
        prefab.rb = prefab.gameObject.AddComponent<Rigidbody2D>();
        prefab.spikeTransform = new GameObject("Spikes").transform;
        prefab.spikeTransform.SetParent(prefab.transform);
        prefab.WayPoints = new Vector2[0];
        uni.prefabList.Add(new PrefabLibrary.PrefabData { type = PrefabLibrary.PrefabType.moveRoundBlock, prefab = prefab.gameObject });
        return prefab;
    }

    static Vector2[] Points(params int[] xy)
    {
        // Consecutive numbers are paired, so Points(1, -1, 2, -1) gives (1, -1) and (2, -1); an
        // odd trailing number is dropped by the integer division.
        return Enumerable.Range(0, xy.Length / 2).Select(i => new Vector2(xy[2 * i], xy[2 * i + 1])).ToArray();
    }

    [Fact]
    public void DangerDoorTakes15FromWhatStandsInItOnEachSnap()
    {
        UpgradeBehaviour upgrader = Create<UpgradeBehaviour>();
        // A single upgrade level valued 100, the same as the starting health.
        upgrader.ValuePerUpgrade = new[] { 100 };
        HealthController health = Create<HealthController>();
        health.Upgrader = upgrader;
        health.Value = 100;
        DangerDoorBehaviour door = Create<DangerDoorBehaviour>();
        Set(door, "_upDoorTransform", new GameObject("Up").transform);
        Set(door, "_downDoorTransform", new GameObject("Down").transform);
        // The victim carries a Healthable component and the collider that the door's trigger
        // receives.
        Collider2D dog = new GameObject("Dog", typeof(Healthable), typeof(BoxCollider2D)).GetComponent<Collider2D>();

        // SendMessage reaches the trigger handler by name.
        door.gameObject.SendMessage("OnTriggerEnter2D", dog);
        Frames(36);
        // Within 36 frames the door snaps once, taking health from 100 to 85; the second entry and
        // 30 more frames take it from 85 to 70.
        Assert.Equal(85, health.Value);
        door.gameObject.SendMessage("OnTriggerEnter2D", dog);
        Frames(30);
        Assert.Equal(70, health.Value);
    }

    [Fact]
    public void RoundBlockSavedWithFourCornersLoadsItsWholeTrack()
    {
        // Six points run along y = -1 from x 1 to 3 and back along y = -2, with four of them at
        // corners; the loaded track must still hold all six, including (2, -1) and (2, -2).
        Vector2[] track = Points(1, -1, 2, -1, 3, -1, 3, -2, 2, -2, 1, -2);
        MoveRoundBlock block = Object.Instantiate(RoundBlockPrefab());
        block.WayPoints = track;
        Frames(1);
        // The block is destroyed after the save, so the only block after Load is the one rebuilt
        // from the saved level.
        MapController.Instance.SaveLevel();
        Object.Destroy(block.gameObject);

        MoveRoundBlock.Load();

        Assert.Equal(track, Assert.Single(OnMap<MoveRoundBlock>()).WayPoints);
    }

    [Fact]
    public void GeneratedTrackCirclesCounterClockwiseWhereverItLies()
    {
        MoveRoundBlock prefab = RoundBlockPrefab();
        // Four SB cells, each with number 1, and only the second also gets start 1.
        GenerateTemplate cells = Template(2, Enumerable.Repeat((GenerateTemplateDesignations.SB, "number", "1"), 4).ToArray());
        foreach (TemplateObject cell in cells.tiles)
            cell.prefab = prefab;
        cells.tiles[1].parametrs.Add(new KeyValuePairSer { key = "start", value = "1" });

        new MapGenerator().DrawGenerateTemplate(cells, 10, 10, null);

        // Drawn at (10, 10), the track begins at (11, -10) and then goes left, down and right,
        // which is a counterclockwise loop with y pointing up.
        Assert.Equal(Points(11, -10, 10, -10, 10, -11, 11, -11), Assert.Single(OnMap<MoveRoundBlock>()).WayPoints);
    }

    [Fact]
    public void ThicketIsGeneratedSavedLoadedAndBlownUpByTnt()
    {
        ThicketBehaviour prefab = Prefab<ThicketBehaviour>("Thicket");
        prefab.graphicRenderer = prefab.gameObject.AddComponent<SpriteRenderer>();
        prefab.DropDustAnimation = Prefab<Transform>("Dust").gameObject;
        uni.prefabList.Add(new PrefabLibrary.PrefabData { type = PrefabLibrary.PrefabType.thicket, prefab = prefab.gameObject });
        GroundLayer layer = Layer(0, 3);
        layer.Thicket = 1;
        // A 4 by 4 location with one ground layer whose Thicket is 1.
        LocationData location = new LocationData { Width = 4, Height = 4, layers = new[] { layer } };

        Build(location);
        Vector3 at = Assert.Single(OnMap<ThicketBehaviour>()).transform.position;
        // A second Build of the same location must still give exactly one thicket, at the same
        // position.
        Build(location);
        ThicketBehaviour loaded = Assert.Single(OnMap<ThicketBehaviour>());
        Assert.Equal(at, loaded.transform.position);
        Frames(1);
        TNTBehaviour tnt = Create<TNTBehaviour>();
        tnt.transform.position = at;
        tnt.Explode();

        Assert.Empty(OnMap<ThicketBehaviour>());
        // The blast must also remove the thicket's record from the database, not only the object.
        Assert.Empty(DBController.Instance.GetObjects<DBDataThicket>(1));
    }

    [Fact]
    public void EnemyTouchingTntExplodesIt()
    {
        Map.Instance.blocks = new BlockController[5, 5];
        // Fills a 5 by 5 grid with x = i % 5 and y = i / 5, so i = 7 fills (2, 1).
        for (int i = 0; i < 25; i++)
            MapController.Instance.InitFilledBlockController(i % 5, i / 5, default(BlockType));
        TNTBehaviour tnt = Create<TNTBehaviour>();
        tnt.level = 1;
        tnt.transform.position = new Vector3(2, -2, 0);
        TntEnemyTrigger fuse = Create<TntEnemyTrigger>();
        fuse.tnt = tnt;

        // A collider without the Enemy tag must leave the TNT alone; the null checks rely on
        // Unity's == treating a destroyed object as null.
        fuse.OnTriggerEnter2D(new GameObject("Dog", typeof(BoxCollider2D)).GetComponent<Collider2D>());
        Assert.True(tnt != null);
        GameObject enemy = new GameObject("Enemy", typeof(BoxCollider2D)) { tag = "Enemy" };
        fuse.OnTriggerEnter2D(enemy.GetComponent<Collider2D>());

        Assert.True(tnt == null);
        // The level 1 blast at (2, -2) must empty exactly 5 of the 25 blocks.
        Assert.Equal(5, Map.Instance.blocks.OfType<BlockController>().Count(b => b.IsEmpty));
    }

    [Fact]
    public void DebrisFadesAndIsDestroyedAtOnceOnPause()
    {
        DropStonePartsBehaviour debris = Create<DropStonePartsBehaviour>();
        SpriteRenderer piece = Create<SpriteRenderer>();
        debris.partSr = new[] { piece };

        // The alpha holds at 1 through 29 frames, is partly faded by frame 35, and the object is
        // gone by frame 45.
        Frames(29);
        Assert.Equal(1f, piece.color.a);
        Frames(6);
        Assert.InRange(piece.color.a, 0.01f, 0.99f);
        Frames(10);
        Assert.True(debris == null);

        DropStonePartsBehaviour paused = Create<DropStonePartsBehaviour>();
        // OnApplicationPause(true) removes the debris at once, without waiting for the fade.
        paused.gameObject.SendMessage("OnApplicationPause", true);
        Assert.True(paused == null);
    }
}
