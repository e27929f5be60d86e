/*
 * Mirrors InventoryItemsController's inventory into the slot views while the panel is enabled. On
 * enable it clears every slot, refills them from inventoryItems, applies the blocked state, and
 * subscribes to item and block changes. On disable it unsubscribes. Show and Hide play each slot's
 * In and Out animations.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class BagPanel : MonoBehaviour {

    public List<SlotContainer> slots;
    
    
    private void OnEnable()
    {
        slots.ForEach(slot => {slot.Clear();});
        // Each dictionary key is used directly as an index into the slots list. playAnim is false,
        // so filling the panel plays no add animation.
        InventoryItemsController.Instance.inventoryItems.ToList().ForEach(pair => slots[pair.Key].SetItem(pair.Value, false));
        slots.ForEach(container => container.SetBlocked(InventoryItemsController.Instance.IsBlocked(container.slotNumber)));
        InventoryItemsController.Instance.OnInventoryItemsChange += InstanceOnOnInventoryItemsChange;
        InventoryItemsController.Instance.OnChangeBlockOfInventorySlot += InstanceOnOnChangeBlockOfInventorySlot;
    }

    /// <summary>
    /// The index i is used directly as a list index. This toggles the same blockGO objects as
    /// SetBlocked.
    /// </summary>
    private void InstanceOnOnChangeBlockOfInventorySlot(int i, bool b)
    {
        for (int j = 0; j < slots[i].blockGO.Length; j++)
        {
            slots[i].blockGO[j].SetActive(b);
        }
    }

    private void OnDisable()
    {
        InventoryItemsController.Instance.OnInventoryItemsChange -= InstanceOnOnInventoryItemsChange;
        InventoryItemsController.Instance.OnChangeBlockOfInventorySlot -= InstanceOnOnChangeBlockOfInventorySlot;
    }
    
    
    public void Show()
    {
       slots.ToList().ForEach(slot => { slot.Show();});
    }

    public void Hide()
    {
       slots.ToList().ForEach(slot => { slot.Hide();});
    }
    
    private void InstanceOnOnInventoryItemsChange(int i, ItemData itemData)
    {
        // Null data empties the slot with that slotNumber. Otherwise the slot is refilled with the
        // default add animation.
        if (itemData == null)
        {
            slots.FirstOrDefault(container => container.slotNumber == i).Clear();
            return;
        }
        slots.FirstOrDefault(container => container.slotNumber == i).SetItem(itemData);
    }
}
