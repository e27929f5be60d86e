/*
 * A bag slot in the chest window. Once a view lands here, it asks the controller to swap its
 * stored data with the source slot, which is either a chest element or another bag slot. The
 * item-only SetItem passes this slot as parent, so new views are bound to it and scaled to 0.6.
 */
using UnityEngine;

public class ChestWindowBagSlot : AbstractChestDropSlot {

    public override void OnDrop(AbstractChestDropSlot slotFrom, ItemData item)
    {
        if (slotFrom is ChestWindowElement) // from chest to bag
        {
            InventoryItemsController.Instance.ReplaceBagSlotAndChestSlot(slotFrom.slotNumber, slotNumber);
        }
        else // from bag to bag
        {
            InventoryItemsController.Instance.ReplaceBagSlotAndBagSlot(slotFrom.slotNumber, slotNumber);
        }
    }

    public override void Clear()
    {
        // The view is hidden rather than destroyed, so the next SetItem can re-show it.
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
