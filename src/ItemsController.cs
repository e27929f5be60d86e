using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Puts items into the world and keeps the list of those lying there: location items from the
/// prefab catalogue (itemsPrefabs), and usable items (crystals, balls, scrolls, awards) carried by
/// a copy of useableItemPrefab. Also picks the map blocks that items may be generated in.
/// </summary>
public class ItemsController : Singleton<ItemsController>
{
    /// <summary>
    /// Prefabs of the items that can lie in the world, each with a GuidForObject.
    /// </summary>
    public List<ItemBehaviour> itemsPrefabs;
    /// <summary>
    /// The world object that carries a usable item.
    /// </summary>
    public ItemBehaviour useableItemPrefab;

    private readonly List<ItemBehaviour> _items = new List<ItemBehaviour>();
    private readonly List<ItemBehaviour> _useableItems = new List<ItemBehaviour>();
    private readonly HashSet<FilledBlockController> _blocksWithItem = new HashSet<FilledBlockController>();

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    /// <summary>
    /// The items lying in the world (picked-up ones are gone from the list).
    /// </summary>
    public IEnumerable<ItemBehaviour> Items
    {
        get
        {
            _items.RemoveAll(item => item == null);
            return _items;
        }
    }

    public IEnumerable<ItemBehaviour> useableItemsBehaviour
    {
        get
        {
            _useableItems.RemoveAll(item => item == null);
            return _useableItems;
        }
    }

    public List<ItemBehaviour> GetItemsList()
    {
        return Items.ToList();
    }

    /// <summary>
    /// The catalogue prefab with this GUID, or null.
    /// </summary>
    public GameObject SearchByGUID(Guid guid)
    {
        return PrefabSearcher.Search(itemsPrefabs, guid);
    }

    /// <summary>
    /// The item lying nearest to the player, or null when there is none.
    /// </summary>
    public ItemBehaviour GetNearestItem()
    {
        Vector2 player = Singleton<PlayerController>.Instance.transform.position;
        return Items.OrderBy(item => Vector2.Distance(player, item.transform.position)).FirstOrDefault();
    }

    /// <summary>
    /// The dog is in the cell at world position (x, y): a door key lying there is found for its
    /// door, a location item goes into the bag; either leaves the map, and its record with it. With
    /// the bag full the item stays where it lies. A usable item lying there is picked up as its kind
    /// is (AbstractItem.OnPickUp), and leaves the map with its record, unless the bag has no room.
    /// </summary>
    public void OnEnterToCell(int x, int y)
    {
        foreach (ItemBehaviour useable in useableItemsBehaviour.Where(i => InCell(i, x, y)).ToList())
            PickUp(useable);
        ItemBehaviour item = Items.FirstOrDefault(i => InCell(i, x, y));
        if (item is DoorKeyBehaviour)
        {
            Singleton<DoorsController>.Instance.FindKey(item.ItemGUIDString);
            Destroy(item.gameObject);
            return;
        }
        if (item == null || !Singleton<BagController>.Instance.AddItem(item.ItemGUIDString))
            return;
        Forget(item);
        Destroy(item.gameObject);
        if (Singleton<IngameTutorial>.Instance != null)
            IngameTutorial.FinishFindItemAfterPIckup();
    }

    private static bool InCell(ItemBehaviour item, int x, int y)
    {
        return Mathf.RoundToInt(item.transform.position.x) == x && Mathf.RoundToInt(item.transform.position.y) == y;
    }

    /// <summary>
    /// An item put into the level gets a key record of its place, for Load on the level's later builds.
    /// </summary>
    public static void Keep(string guid, Vector2 position)
    {
        Singleton<DBController>.Instance.AddObject(new DBDataKey { level = LevelController.currentLevel, PositionX = position.x, PositionY = position.y, Guid = guid }, false);
    }

    /// <summary>
    /// The taken item's key record, which kept it for the level's later builds, goes.
    /// </summary>
    private static void Forget(ItemBehaviour item)
    {
        Vector2 at = item.transform.position;
        Singleton<DBController>.Instance.AddToDeletableList(Singleton<DBController>.Instance.GetObjects<DBDataKey>(LevelController.currentLevel).FirstOrDefault(k => k.Guid == item.ItemGUIDString && k.PositionX == at.x && k.PositionY == at.y));
    }

    private void PickUp(ItemBehaviour useable)
    {
        try
        {
            useable.useableItem.OnPickUp();
        }
        catch (NotEnoughEmptySlotsException)
        {
            return;
        }
        Forget(useable);
        Destroy(useable.gameObject);
        if (Singleton<TutorialSceneController>.Instance != null)
            Singleton<TutorialSceneController>.Instance.OnGetItem(useable.ItemGUIDString);
    }

    /// <summary>
    /// Drops count copies of the catalogue item at the position and returns the last one; null when
    /// the GUID is not in the catalogue.
    /// </summary>
    public ItemBehaviour SpawnFreeItem(string guid, Vector2 position, int count)
    {
        GameObject prefab = SearchByGUID(new Guid(guid));
        if (prefab == null)
        {
            Debug.LogError("ItemsController: no item " + guid);
            return null;
        }
        ItemBehaviour item = null;
        for (int i = 0; i < count; i++)
        {
            item = Place(prefab, position);
        }
        return item;
    }

    /// <summary>
    /// Drops one of the usable item with this GUID (UseableItemController's catalogue) at x, y.
    /// </summary>
    public void SpawnFreeUseableItems(string guid, float x, float y)
    {
        GameObject prefab = Singleton<UseableItemController>.Instance.GetItem(guid);
        if (prefab == null)
        {
            Debug.LogError("ItemsController: no usable item " + guid);
            return;
        }
        PlaceUseable(prefab.GetComponent<AbstractItem>(), new Vector2(x, y));
    }

    /// <summary>
    /// Buries a copy of the item prefab (a location item, a door key) in the block.
    /// </summary>
    public ItemBehaviour SpawnItem(FilledBlockController block, GameObject prefab)
    {
        _blocksWithItem.Add(block);
        return Place(prefab, block.Position);
    }

    /// <summary>
    /// Buries again the level's saved location items: the key records whose GUID is an item of the
    /// location's layers or, made from a template, of the location itself. The records of usable
    /// items put them back where they lay.
    /// </summary>
    public void Load(AbstractLocationData location)
    {
        IEnumerable<ItemCountEntry> entries = location.layers.SelectMany(layer => layer.items);
        PreCreatedLocationData preCreated = location as PreCreatedLocationData;
        if (preCreated != null && preCreated.items != null)
            entries = entries.Concat(preCreated.items);
        foreach (DBDataKey key in Singleton<DBController>.Instance.GetObjects<DBDataKey>(LevelController.currentLevel))
        {
            ItemCountEntry entry = entries.FirstOrDefault(e => e.item.ItemGUIDString == key.Guid);
            if (entry != null)
                SpawnItem(MapController.getBC((int)key.PositionX, (int)key.PositionY) as FilledBlockController, entry.item.gameObject);
            else if (Singleton<UseableItemController>.Instance.GetItem(key.Guid) is GameObject useable)
                PlaceUseable(useable.GetComponent<AbstractItem>(), new Vector2(key.PositionX, key.PositionY), false);
        }
    }

    public void SpawnRollBall(FilledBlockController block)
    {
        SpawnUseableItemsInBlock(Singleton<InventoryItemsController>.Instance.ball, block);
    }

    public void SpawnCrystal(FilledBlockController block)
    {
        SpawnUseableItemsInBlock(Singleton<InventoryItemsController>.Instance.crystalPrefab, block);
    }

    /// <summary>
    /// Buries one of the usable item in the block.
    /// </summary>
    public void SpawnUseableItemsInBlock(AbstractItem item, FilledBlockController block)
    {
        _blocksWithItem.Add(block);
        PlaceUseable(item, block.Position);
    }

    /// <summary>
    /// The blocks of rows from..to (depth, both included) that an item may be generated in, in
    /// random order: filled, diggable, holding no item yet, and at least border cells away from the
    /// left and right edges of the map.
    /// </summary>
    public List<FilledBlockController> GetSpawnAbleBlocks(int from, int to, float border = 0f)
    {
        List<FilledBlockController> blocks = new List<FilledBlockController>();
        for (int y = from; y <= to; y++)
        {
            for (int x = 0; x < MapController.MAP_WIDTH; x++)
            {
                if (x < border || x > MapController.MAP_WIDTH - 1 - border)
                {
                    continue;
                }
                FilledBlockController block = Singleton<Map>.Instance.GetBlockController(x, y) as FilledBlockController;
                if (block != null && !block.IsEmpty && block.IsDigable && !_blocksWithItem.Contains(block))
                {
                    blocks.Add(block);
                }
            }
        }
        for (int i = blocks.Count - 1; i > 0; i--)
        {
            int j = UnityEngine.Random.Range(0, i + 1);
            FilledBlockController swap = blocks[i];
            blocks[i] = blocks[j];
            blocks[j] = swap;
        }
        return blocks;
    }

    /// <summary>
    /// Spawnable blocks standing on a filled block, which can take the admin stone that keeps a
    /// sleeping enemy up.
    /// </summary>
    public IEnumerable<FilledBlockController> GetSpawnAbleBlocksWithAdminOnBottom(int from, int to)
    {
        return GetSpawnAbleBlocks(from, to).Where(block => Below(block) != null && !Below(block).IsEmpty);
    }

    /// <summary>
    /// Spawnable blocks that do not stand on an admin stone.
    /// </summary>
    public List<FilledBlockController> GetSpawnAbleBlocksWithoutAdminOnBottom(int from, int to, int border)
    {
        List<FilledBlockController> blocks = GetSpawnAbleBlocks(from, to, border);
        blocks.RemoveAll(block =>
        {
            FilledBlockController below = Below(block);
            return below != null && below.ContainType == ContainObjectType.AdminStone;
        });
        return blocks;
    }

    private FilledBlockController Below(FilledBlockController block)
    {
        return Singleton<Map>.Instance.GetBlockController((int)block.Position.x, 1 - (int)block.Position.y) as FilledBlockController;
    }

    private ItemBehaviour Place(GameObject prefab, Vector2 position)
    {
        GameObject copy = Instantiate(prefab, position, Quaternion.identity);
        copy.transform.SetParent(Singleton<Map>.Instance.transform);
        copy.SetActive(true);
        ItemBehaviour item = copy.GetComponent<ItemBehaviour>();
        _items.Add(item);
        return item;
    }

    /// <summary>
    /// A new one (not put back by Load) is kept for the level's later builds.
    /// </summary>
    private void PlaceUseable(AbstractItem useable, Vector2 position, bool isNew = true)
    {
        ItemBehaviour item = Instantiate(useableItemPrefab, position, Quaternion.identity);
        item.transform.SetParent(Singleton<Map>.Instance.transform);
        item.gameObject.SetActive(true);
        item.useableItem = useable;
        item.SpriteRenderer.sprite = useable.GetIcon();
        _useableItems.Add(item);
        if (isNew)
            Keep(useable.ItemGUIDString, position);
    }
}
