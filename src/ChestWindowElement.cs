/*
 * A chest slot in the chest window. After a drop, it swaps its stored data in the controller with
 * the source chest slot or bag slot. Clear hides the view. The item-only SetItem passes this slot
 * as parent, so new views take the item's scaleInChest.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChestWindowElement : AbstractChestDropSlot
{
    public override void OnDrop(AbstractChestDropSlot slotFrom, ItemData item)
    {
        if (slotFrom is ChestWindowElement)
        {
            InventoryItemsController.Instance.ReplaceChestSlotAndChestSlot(slotFrom.slotNumber, slotNumber);
        }
        else
        {
            // Arguments are given as chest slot first and bag slot second, the same order
            // ChestWindowBagSlot uses.
            InventoryItemsController.Instance.ReplaceBagSlotAndChestSlot(slotNumber, slotFrom.slotNumber);
        }
    }

    public override void Clear()
    {
        // The view is hidden, not destroyed, so SetItem can re-show it.
        if (currentItem != null)
        {
            currentItem.gameObject.SetActive(false);
        }
    }

    public override void SetItem(ItemData item, bool playAnim = true)
    {
        SetItem(item, this, playAnim);
    }
}
