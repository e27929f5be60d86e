using System.Linq;
using UnityEngine;

/// <summary>
/// Places the keys, chests and boxes of the map. A key is an item buried in its ground cell; a
/// chest stands in its cell; a box, made from the prefab of its type, may hold the key of a
/// layer. Each record gets what it needs and is written with the level; Load puts the keys and
/// boxes back from their records.
/// </summary>
public class BoxesAndChestsController : Singleton<BoxesAndChestsController>
{
    public KeyBehaviour[] keyPrefabs;
    /// <summary>
    /// One prefab for each BoxTypes value, in its order.
    /// </summary>
    public BoxBehaviour[] boxPrefabs;

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    public void SpawnKey(string guid, int x, int y, FilledBlockController block, DBDataKey data)
    {
        KeyBehaviour prefab = keyPrefabs.First(k => k.ItemGUIDString == guid);
        Singleton<ItemsController>.Instance.SpawnItem(block, prefab.gameObject);
        data.PositionX = x;
        data.PositionY = y;
        data.Guid = guid;
        data.level = LevelController.currentLevel;
        Singleton<DBController>.Instance.AddObject(data, false);
    }

    public void SpawnChest(FilledBlockController block, ChestBehaviour chest, DBDataBox data, bool inGround)
    {
        ChestBehaviour spawned = Instantiate(chest, block.transform.position, Quaternion.identity);
        spawned.transform.SetParent(Singleton<Map>.Instance.transform);
        data.inGround = inGround;
        Singleton<DBController>.Instance.AddObject(data, false);
    }

    /// <summary>
    /// keyInside is the GUID of the key the box holds, or null.
    /// </summary>
    public void SpawnBox(int x, int y, string keyInside, DBDataBox data)
    {
        BoxBehaviour box = Instantiate(boxPrefabs[(int)data.type], new Vector3(x, y, 0), Quaternion.identity);
        box.transform.SetParent(Singleton<Map>.Instance.transform);
        data.Guid = keyInside;
        data.PositionX = x;
        data.PositionY = y;
        box.data = data;
        Singleton<DBController>.Instance.AddObject(data, false);
    }

    /// <summary>
    /// The level's saved keys and boxes. Chests share the boxes' records, with the chest's GUID
    /// where a box has the key it holds or null; no chest prefab is known here, so none is made.
    /// </summary>
    public void Load()
    {
        DBController db = Singleton<DBController>.Instance;
        foreach (DBDataKey key in db.GetObjects<DBDataKey>(LevelController.currentLevel))
            if (keyPrefabs.Any(k => k.ItemGUIDString == key.Guid))
                SpawnKey(key.Guid, (int)key.PositionX, (int)key.PositionY, MapController.getBC((int)key.PositionX, (int)key.PositionY) as FilledBlockController, key);
        foreach (DBDataBox box in db.GetObjects<DBDataBox>(LevelController.currentLevel))
            if (box.Guid == null || keyPrefabs.Any(k => k.ItemGUIDString == box.Guid))
                SpawnBox((int)box.PositionX, (int)box.PositionY, box.Guid, box);
    }
}
