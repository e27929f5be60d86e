/*
 * Spawns a door through DoorsController, with its prefab and parts wired up by hand, then drives
 * it by sending OnTriggerEnter2D from a dog collider. Without the key the door stays closed and
 * the cloud appears. After FindKey the next entry opens it, and the open state and position are
 * written to the database. Load reads that record to spawn the door again, still open.
 */
using UnityEngine;
using Xunit;

public class DoorTests : MapTest
{
    const string DOOR = "22222222-2222-2222-2222-222222222222";
    const string DOOR_KEY = "33333333-3333-3333-3333-333333333333";

    /// <summary>
    /// Makes a child object of the door, named after the field it will fill.
    /// </summary>
    static GameObject Part(Component door, string field)
    {
        GameObject part = new GameObject(field);
        part.transform.SetParent(door.transform);
        return part;
    }

    [Fact]
    public void DoorOpensForTheKeyHolderAndStaysOpenElseTheCloudShows()
    {
        DoorsController doors = Create<DoorsController>();
        Animator cloud = Create<Animator>();
        cloud.transform.SetParent(new GameObject("Clouds").transform);
        cloud.gameObject.SetActive(false);
        Set(doors, "_cloudAnimator", cloud);
        Set(doors, "_cloudKeyColor", Create<SpriteRenderer>());
        DoorBehaviour prefab = Prefab<DoorBehaviour>("Door", DOOR);
        prefab.gameObject.AddComponent<AudioSource>();
        Set(prefab, "_boxCollider2D", prefab.gameObject.AddComponent<BoxCollider2D>());
        Set(prefab, "_upDoorTransform", Part(prefab, "up").transform);
        Set(prefab, "_downDoorTransform", Part(prefab, "down").transform);
        foreach (string line in new[] { "_closeCrystal", "_upColorLine", "_downColorLine" })
            Set(prefab, line, Part(prefab, line).AddComponent<SpriteRenderer>());
        GameObject enter = Part(prefab, "_enterTrigger");
        Set(prefab, "_enterTrigger", enter);
        Set(enter.AddComponent<DoorTrigger>(), "_doorBehaviour", prefab);
        doors.DoorsPrefabs = new[] { prefab };
        doors.DoorKeysPrefabs = new[] { Prefab<DoorKeyBehaviour>("DoorKey", DOOR_KEY) };
        doors.DoorColors = new[] { new Color32(200, 0, 0, 255) };
        // A collider on an object that carries PlayerController stands in for the dog.
        Collider2D dog = new GameObject("Dog", typeof(PlayerController), typeof(BoxCollider2D)).GetComponent<Collider2D>();

        // A door at (2, -3), spawned closed.
        doors.SpawnDoor(DOOR, 2, -3, true);
        DoorBehaviour door = Assert.Single(OnMap<DoorBehaviour>());
        GameObject trigger = door.GetComponentInChildren<DoorTrigger>().gameObject;
        trigger.SendMessage("OnTriggerEnter2D", dog);
        Assert.True(door.IsClose());
        Assert.True(cloud.gameObject.activeInHierarchy);

        doors.FindKey(DOOR_KEY);
        trigger.SendMessage("OnTriggerEnter2D", dog);
        Assert.False(door.IsClose());
        DBDataDoor saved = Assert.Single(DBController.Instance.GetObjects<DBDataDoor>(1));
        Assert.Equal((2, -3, false), (saved.PositionX, saved.PositionY, saved.IsClosed));

        // The saved record alone brings the door back, and it is still open.
        Object.Destroy(door.gameObject);
        doors.Load();
        Assert.False(Assert.Single(OnMap<DoorBehaviour>()).IsClose());
    }
}
