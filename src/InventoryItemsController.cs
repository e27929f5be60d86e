/*
 * Keeps bag and chest contents in two slot dictionaries, and every change goes through one path. A
 * public method edits a dictionary, then Changed saves that whole side to the database and raises
 * its event with the slot's new ItemData, or null. Saved state appears only after OnFinishInitDB,
 * which reads the unblocked-slot list and then both sides. Take and Put let the swap methods move
 * a slot's contents, even an empty slot, without special cases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MiriZa.SDK.ExEvent;
using UnityEngine;

/// <summary>
/// The player's usable items: the bag slots (shown by the item panel) and the chest slots at home
/// (the chest window), slot number to ItemData. Some bag slots start blocked until unblocked. Every
/// change raises its event and is saved in the database as parameter 105 (sub id 0 the bag, 1 the
/// chest, 2 the unblocked slots; items by GUID, resolved through UseableItemController).
/// </summary>
public class InventoryItemsController : Singleton<InventoryItemsController>
{
    private const string PLAYERPREFS_PREFIX = "InventoryItemsController_";
    private const int PARAM_ID = 105;
    /// <summary>
    /// The largest stack: SetItemToSlot with slot -1 only adds to stacks below it, and AddToSlot
    /// caps at it by default.
    /// </summary>
    private const int MAX_COUNT = 85;

    public int bagSlotsCount = 6;
    public int chestSlotsCount = 12;
    /// <summary>
    /// Bag slots blocked at the start.
    /// </summary>
    public int[] blockedBagSlots;
    /// <summary>
    /// Items sold in the game's shop.
    /// </summary>
    public AbstractItem[] buyableItems;
    public AbstractItem crystalPrefab;
    public AbstractItem goldPrefab;
    public AbstractItem ball;
    public ItemPanelController itemPanelController;
    public GameObject inventoryArrow;

    public Dictionary<int, ItemData> inventoryItems = new Dictionary<int, ItemData>();
    public Dictionary<int, ItemData> chestItems = new Dictionary<int, ItemData>();

    public event Action<int, ItemData> OnInventoryItemsChange;
    public event Action<int, ItemData> OnChestItemsChange;
    public event Action<int, bool> OnChangeBlockOfInventorySlot;

    /// <summary>
    /// Blocked bag slots that the player has unblocked, saved as sub id 2 in a form such as "3|5".
    /// </summary>
    private readonly HashSet<int> _unblockedSlots = new HashSet<int>();

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    /// <summary>
    /// Loads once the database is ready; panels already showing get the loaded slots through the
    /// change events.
    /// </summary>
    [ExEventHandler(typeof(ApplicationEvents.OnFinishInitDB))]
    public void OnFinishInitDB(ApplicationEvents.OnFinishInitDB e)
    {
        // Every entry must be an integer, or int.Parse throws and neither side is loaded.
        foreach (string slot in Read(2).Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
        {
            _unblockedSlots.Add(int.Parse(slot));
        }
        Load(true, inventoryItems);
        Load(false, chestItems);
    }

    public bool IsBlocked(int slot)
    {
        // Only slots listed in blockedBagSlots and not yet unblocked count as blocked; without the
        // array, nothing is blocked.
        return blockedBagSlots != null && blockedBagSlots.Contains(slot) && !_unblockedSlots.Contains(slot);
    }

    public void UnBlockInventorySlot(int slot)
    {
        // Unblocking a slot that is not blocked does nothing: there is no save and no event.
        if (!IsBlocked(slot))
        {
            return;
        }
        _unblockedSlots.Add(slot);
        Write(2, string.Join("|", _unblockedSlots.Select(s => s.ToString()).ToArray()));
        if (OnChangeBlockOfInventorySlot != null)
        {
            OnChangeBlockOfInventorySlot(slot, false);
        }
    }

    public int GetItemsCountInInventory(int slot)
    {
        ItemData data;
        return inventoryItems.TryGetValue(slot, out data) ? data.count : 0;
    }

    public int GetItemsCountInChest(int slot)
    {
        ItemData data;
        return chestItems.TryGetValue(slot, out data) ? data.count : 0;
    }

    /// <summary>
    /// Changes the count of a filled slot, up to max; a slot that reaches zero is cleared.
    /// </summary>
    public void AddToSlot(bool isBag, int slot, int count, int max = MAX_COUNT)
    {
        ItemData data;
        // An empty slot stays empty; this method only changes stacks that already exist.
        if (!Slots(isBag).TryGetValue(slot, out data))
        {
            return;
        }
        // For example, 80 + 10 with max 85 gives 85, and 3 - 5 gives -2, which clears the slot.
        // The ItemData is changed in place, because it is the object stored in the dictionary.
        data.count = Mathf.Min(data.count + count, max);
        if (data.count <= 0)
        {
            ClearSlot(isBag, slot);
            return;
        }
        Changed(isBag, slot);
    }

    public void ClearSlot(bool isBag, int slot)
    {
        Slots(isBag).Remove(slot);
        Changed(isBag, slot);
    }

    public void ReplaceBagSlotAndChestSlot(int chestSlot, int bagSlot)
    {
        // Both slots are emptied before either is filled. So if one side is empty, the item moves
        // across and its old slot is left empty.
        ItemData chestData = Take(chestItems, chestSlot);
        ItemData bagData = Take(inventoryItems, bagSlot);
        Put(chestItems, chestSlot, bagData);
        Put(inventoryItems, bagSlot, chestData);
        // Each Changed call saves its own side, so both the chest and the bag are written.
        Changed(false, chestSlot);
        Changed(true, bagSlot);
    }

    public void ReplaceBagSlotAndBagSlot(int from, int to)
    {
        Swap(true, from, to);
    }

    public void ReplaceChestSlotAndChestSlot(int from, int to)
    {
        Swap(false, from, to);
    }

    public bool IsHaveTntInInventory()
    {
        return inventoryItems.Values.Any(data => data.item is TNTBehaviour);
    }

    public bool IsHaveEmptySlotInInventory()
    {
        return FreeSlot(true) >= 0;
    }

    public IEnumerable<AbstractItem> GetBuyableItems()
    {
        return buyableItems;
    }

    /// <summary>
    /// Puts one of the item into the bag (isBag) or the chest: into the given slot, or with slot -1
    /// onto a stack of it with room, else into the first free slot.
    /// </summary>
    public void SetItemToSlot(AbstractItem item, bool isBag, int slot)
    {
        Dictionary<int, ItemData> slots = Slots(isBag);
        if (slot < 0)
        {
            // Picks the lowest slot already holding this item (compared with ==) with fewer than
            // 85, or -1 if there is none. For example, stacks in slot 2 (85) and slot 4 (10) give
            // slot 4.
            slot = slots.Where(pair => pair.Value.item == item && pair.Value.count < MAX_COUNT).Select(pair => pair.Key).DefaultIfEmpty(-1).Min();
        }
        if (slot < 0)
        {
            slot = FreeSlot(isBag);
        }
        if (slot < 0)
        {
            // Nothing has been changed when this throws.
            throw new NotEnoughEmptySlotsException((isBag ? "Bag" : "Chest") + " has no room for " + item.name);
        }
        ItemData data;
        if (!slots.TryGetValue(slot, out data))
        {
            slots[slot] = new ItemData(item, 1);
        }
        else if (data.item == item)
        {
            data.count++;
        }
        else
        {
            // An explicitly given slot that holds a different item throws rather than being
            // replaced.
            throw new NotEnoughEmptySlotsException("Slot " + slot + " holds another item");
        }
        Changed(isBag, slot);
        // The tutorial is told about a ball only when an IngameTutorial instance exists.
        if (item is BallAsGood && Singleton<IngameTutorial>.Instance != null) IngameTutorial.OnGetBall();
    }

    /// <summary>
    /// Counts the master keys bought.
    /// </summary>
    public void SaveBuyInfoMasterKey()
    {
        // Kept in PlayerPrefs, not the database, as a running count that grows by one per call.
        PlayerPrefs.SetInt(PLAYERPREFS_PREFIX + "master_keys_bought", PlayerPrefs.GetInt(PLAYERPREFS_PREFIX + "master_keys_bought", 0) + 1);
        PlayerPrefs.Save();
    }

    public void BuyItem(AbstractItem item, bool withEvent)
    {
        item.OnBuy(withEvent);
    }

    public void ShowInventoryArrow(Transform parent, Vector3 localPosition)
    {
        inventoryArrow.transform.SetParent(parent, false);
        inventoryArrow.transform.localPosition = localPosition;
        inventoryArrow.SetActive(true);
    }

    public void HideInventoryArrow()
    {
        inventoryArrow.SetActive(false);
    }

    private Dictionary<int, ItemData> Slots(bool isBag)
    {
        return isBag ? inventoryItems : chestItems;
    }

    private int FreeSlot(bool isBag)
    {
        Dictionary<int, ItemData> slots = Slots(isBag);
        int count = isBag ? bagSlotsCount : chestSlotsCount;
        // Returns the lowest free index below the side's slot count. For example, 6 bag slots with
        // 0 to 3 filled and 4 and 5 blocked give -1.
        for (int i = 0; i < count; i++)
        {
            if (!slots.ContainsKey(i) && !(isBag && IsBlocked(i)))
            {
                return i;
            }
        }
        return -1;
    }

    private void Swap(bool isBag, int from, int to)
    {
        Dictionary<int, ItemData> slots = Slots(isBag);
        ItemData fromData = Take(slots, from);
        // Taking from first empties that slot, so Put writes to's contents into it, or nothing if
        // to is empty. When from equals to, the item ends where it started.
        Put(slots, from, Take(slots, to));
        Put(slots, to, fromData);
        Changed(isBag, from);
        Changed(isBag, to);
    }

    private static ItemData Take(Dictionary<int, ItemData> slots, int slot)
    {
        ItemData data;
        slots.TryGetValue(slot, out data);
        slots.Remove(slot);
        return data;
    }

    private static void Put(Dictionary<int, ItemData> slots, int slot, ItemData data)
    {
        // A null leaves the slot empty rather than storing null in it.
        if (data != null)
        {
            slots[slot] = data;
        }
    }

    private void Changed(bool isBag, int slot)
    {
        ItemData data;
        // Read after the edit, so listeners get the new contents, or null for an emptied slot.
        Slots(isBag).TryGetValue(slot, out data);
        Save(isBag);
        Action<int, ItemData> handler = isBag ? OnInventoryItemsChange : OnChestItemsChange;
        if (handler != null)
        {
            handler(slot, data);
        }
    }

    /// <summary>
    /// Saved as "slot:guid:count" entries joined by '|'.
    /// </summary>
    private void Save(bool isBag)
    {
        // Writes the whole side each time, in a form such as "0:a:3|2:b:1", where a and b are
        // ItemGUIDString values. Load keys entries by slot, so their order does not matter.
        Write(isBag ? 0 : 1, string.Join("|", Slots(isBag).Select(pair => pair.Key + ":" + pair.Value.item.ItemGUIDString + ":" + pair.Value.count).ToArray()));
    }

    private static string Read(int sub)
    {
        DBParametrData param = Singleton<DBController>.Instance.GetParamData(PARAM_ID, sub);
        // A missing row or a null string reads as empty, so that side starts with nothing.
        return param == null ? string.Empty : param.StringValue ?? string.Empty;
    }

    private static void Write(int sub, string value)
    {
        // Reuses the stored row when there is one and builds a new one for this id and sub id
        // otherwise; either is passed to AddObject.
        DBParametrData param = Singleton<DBController>.Instance.GetParamData(PARAM_ID, sub) ?? new DBParametrData(PARAM_ID, sub);
        param.StringValue = value;
        Singleton<DBController>.Instance.AddObject(param);
    }

    private void Load(bool isBag, Dictionary<int, ItemData> slots)
    {
        foreach (string entry in Read(isBag ? 0 : 1).Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
        {
            string[] parts = entry.Split(':');
            // The parts are slot, item GUID and count; an entry with fewer than three parts throws
            // here or below.
            GameObject prefab = Singleton<UseableItemController>.Instance.GetItem(parts[1]);
            if (prefab == null)
            {
                Debug.LogError("InventoryItemsController: unknown item " + parts[1]);
                // An unknown item is logged and dropped, and the next save of this side no longer
                // holds it.
                continue;
            }
            int slot = int.Parse(parts[0]);
            slots[slot] = new ItemData(prefab.GetComponent<AbstractItem>(), int.Parse(parts[2]));
            // Each loaded slot raises the change event, so panels that are already listening show
            // it.
            Action<int, ItemData> handler = isBag ? OnInventoryItemsChange : OnChestItemsChange;
            if (handler != null)
            {
                handler(slot, slots[slot]);
            }
        }
    }
}
