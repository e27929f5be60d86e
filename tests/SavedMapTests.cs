/*
 * Checks that a generated map shows after a restart exactly the stones, boxes, keys and door keys
 * left before it, and that shell enemies stand above a filled block. Spawners adds the controllers
 * that create those objects; the full set is only needed after a reset, because MapTest's first
 * start already has the rest. Seen reduces the map to a sorted list of strings, so two runs
 * compare as plain lists.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SavedMapTests : MapTest
{
    /// <summary>
    /// The two door-key GUIDs, one per prefab and one per door colour.
    /// </summary>
    const string RED = "33333333-3333-3333-3333-333333333333", BLUE = "44444444-4444-4444-4444-444444444444";

    /// <summary>The map's spawners and door keys as the scene holds them (the first start has the others already).</summary>
    void Spawners(bool all)
    {
        // After Engine.Reset the prefab root, database, map and spawners are gone, so they are
        // built again before the doors.
        if (all)
        {
            prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            Create<DBController>();
            new GameObject("Map", typeof(Map), typeof(MapController));
            Frames(1);
            Create<StonesController>().stonePrefab = Prefab<DropStoneBehaviour>("Stone");
            BoxesAndChestsController boxes = Create<BoxesAndChestsController>();
            boxes.boxPrefabs = new[] { Prefab<BoxBehaviour>("Box") };
            boxes.keyPrefabs = new[] { Prefab<KeyBehaviour>("Key", KEY) };
            Create<ItemsController>();
        }
        DoorsController doors = Create<DoorsController>();
        doors.DoorKeysPrefabs = new[] { RED, BLUE }.Select(g => Prefab<DoorKeyBehaviour>("DoorKey", g)).ToArray();
        foreach (DoorKeyBehaviour key in doors.DoorKeysPrefabs)
            key.SpriteRenderer = key.gameObject.AddComponent<SpriteRenderer>();
        // One colour slot for each of the two door keys.
        doors.DoorColors = new Color32[2];
    }

    /// <summary>Every stone, box (with the key it holds), key and door key on the map, and the cells holding a stone.</summary>
    static List<string> Seen()
    {
        // Objects are listed by kind, position and GUID, and cells by contain type and position.
        // Sorting makes the comparison ignore creation order.
        return OnMap<DropStoneBehaviour>().Select(s => "stone" + s.transform.position)
            .Concat(OnMap<BoxBehaviour>().Select(b => "box" + b.transform.position + b.data.Guid))
            .Concat(OnMap<KeyBehaviour>().Select(k => "key" + k.transform.position))
            .Concat(OnMap<DoorKeyBehaviour>().Select(k => k.ItemGUIDString + k.transform.position))
            .Concat(Map.Instance.blocks.OfType<FilledBlockController>().Where(c => c.ContainType != ContainObjectType.None).Select(c => c.ContainType + "" + c.Position))
            .OrderBy(s => s).ToList();
    }

    [Fact]
    public void ANewStartShowsTheStonesBoxesAndKeysLeftAndNotTheOnesGone()
    {
        Spawners(false);
        // A five-wide template: a plain block, a block tagged admin "1", the red and the blue door
        // keys, and a chest.
        GenerateTemplate room = Template(5, (GenerateTemplateDesignations.Bl, null, null), (GenerateTemplateDesignations.Bl, "admin", "1"),
            (GenerateTemplateDesignations.DK, "guid", RED), (GenerateTemplateDesignations.DK, "guid", BLUE), (GenerateTemplateDesignations.C, null, null));
        room.chests = new[] { Prefab<ChestBehaviour>("Chest", "55555555-5555-5555-5555-555555555555") }; // a chest keeps a box record; no box comes of it
        GroundLayer layer = Layer(0, 5);
        layer.keyGround = layer.keyBox = key;
        layer.StonesCount = 1;
        layer.boxes = new[] { new GroundLayer.BoxTypeEntry { count = 2 } };
        PreCreatedLocationData location = new PreCreatedLocationData { Width = 8, Height = 6, layers = new[] { layer }, template = room };
        Build(location);
        // One stone is blown up, and the red key is taken and its object destroyed, so neither
        // should come back.
        OnMap<DropStoneBehaviour>()[0].Explode();
        DoorsController.Instance.FindKey(RED); // the key is taken, and its item goes as the pick-up takes it
        Object.Destroy(OnMap<DoorKeyBehaviour>().First(k => k.ItemGUIDString == RED).gameObject);
        List<string> left = Seen();
        // The prefixes are case-sensitive, so "stone" counts stone objects and "Stone" counts
        // cells holding one. The expected counts are 1, 1, 1 admin cell, 2 boxes, 1 key, and 1
        // blue door key.
        Assert.Equal(new[] { 1, 1, 1, 2, 1, 1 }, new[] { "stone", "Stone", "Admin", "box", "key", BLUE }.Select(s => left.Count(l => l.StartsWith(s))));
        // Exactly one entry ends with the key's GUID, which is expected to be the box record
        // holding the key.
        Assert.Single(left, l => l.EndsWith(KEY));

        Application.Quit();
        Engine.Reset();
        Spawners(true);
        Build(location);

        // The rebuilt map must list the same entries as before the restart, in the same sorted
        // order.
        Assert.Equal(left, Seen());
    }

    [Fact]
    public void ShellEnemyIsPlacedOnlyOverAFilledBlock()
    {
        GroundLayer layer = Layer(0, 5);
        layer.ShellEnemyCount = 2;
        // A one-wide column of four ground cells with an enemy marker below them.
        GenerateTemplate dug = Template(1, Enumerable.Repeat((GenerateTemplateDesignations.G, (string)null, (string)null), 4).Append((GenerateTemplateDesignations.E, null, null)).ToArray());

        Build(new PreCreatedLocationData { Width = 1, Height = 6, layers = new[] { layer }, template = dug });

        DBDataEnemy shell = Assert.Single(EnemiesController.Instance.enemies);
        // The cell right under the single enemy is expected to hold AdminStone.
        Assert.Equal(ContainObjectType.AdminStone, ((FilledBlockController)MapController.getBC((int)shell.PositionX, (int)shell.PositionY - 1)).ContainType);
    }
}
