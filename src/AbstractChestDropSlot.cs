/*
 * Moves item views between chest and bag slots when one is dropped, and creates or reuses the view
 * a slot shows. OnDrop works on the static ChestWindowDraggableObject.draggableItem and handles
 * three cases. Dropping an item back on its own slot just snaps it back. Dropping onto an item of
 * the same type merges the two stacks in InventoryItemsController. In any other case the dragged
 * view is reparented here and the subclass OnDrop(from, item) swaps the stored data. The SetItem
 * overloads re-show an existing hidden view, or instantiate itemPrefab under parentForItem when
 * the slot has none.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public abstract class AbstractChestDropSlot : SlotContainer, IDropHandler
{
    public GameObject itemPrefab;
    public ChestWindowDraggableObject currentItem;
    public Transform parentForItem;
    
    #region IDropHandler Members

    public void OnDrop(PointerEventData eventData)
    {
        // Blocked bag slots ignore the drop. The dragged view keeps its old slot, so its end-drag
        // handler puts it back there.
        if (this is ChestWindowBagSlot && InventoryItemsController.Instance.IsBlocked(slotNumber))
        {
            return;
        }
        Transform draggableTransform = null;

        // Here the view is parented to the slot's own transform, not parentForItem, and scaled
        // from the item's scaleInChest.
        if (currentItem == ChestWindowDraggableObject.draggableItem && currentItem != null) // drop to self
        {
            draggableTransform = currentItem.transform;
            draggableTransform.SetParent(transform);
            draggableTransform.position = transform.position;
            draggableTransform.localScale = new Vector3(currentItem.item.item.scaleInChest.x, currentItem.item.item.scaleInChest.y, 1);
            return;
        }
        
        // Same item type: counts are summed and the slots are merged when the total fits the slot's
        // 85; otherwise nothing moves. A hidden view is an emptied slot's leftover, not an item.
        if (currentItem != null && currentItem.gameObject.activeSelf && currentItem.item.item == ChestWindowDraggableObject.draggableItem.item.item) // drop item identical to slot
        {
            int from = ChestWindowDraggableObject.draggableItem.slot.slotNumber;
      
            // This slot's stored count is read from the controller by slot number: the bag count
            // for bag slots, the chest count for chest elements. For example, dragging 30 onto 50
            // gives 80, which is within 85, so the stacks merge. Dragging 30 onto 60 gives 90, so
            // nothing changes.
            var count = ChestWindowDraggableObject.draggableItem.item.count +(this is ChestWindowBagSlot? InventoryItemsController.Instance.GetItemsCountInInventory(slotNumber) : InventoryItemsController.Instance.GetItemsCountInChest(slotNumber));
            if (count <= 85)
            {
                // The source slot is cleared by its own kind (bag or chest) and its view is
                // destroyed. draggableItem is reset because OnBeginDrag refuses to start a new
                // drag while it is set.
                InventoryItemsController.Instance.AddToSlot(this is ChestWindowBagSlot, slotNumber,
                    ChestWindowDraggableObject.draggableItem.item.count,85);
                InventoryItemsController.Instance.ClearSlot(ChestWindowDraggableObject.draggableItem.slot is ChestWindowBagSlot, from);
                Destroy(ChestWindowDraggableObject.draggableItem.gameObject);
                ChestWindowDraggableObject.draggableItem.slot.currentItem = null;
                ChestWindowDraggableObject.draggableItem = null;
            }
            return;
        }
        
        if (currentItem != null) // drop item not identical to slot
        {
            
            // When the item types differ, the slot's own view is destroyed, not sent to the source
            // slot.
            Destroy(currentItem.gameObject);
        }
        
        currentItem = ChestWindowDraggableObject.draggableItem;
        var draggableSlot = currentItem.slot;
        // The source's reference is nulled first, so the Clear that follows finds no view to hide
        // and the dragged view stays active.
        currentItem.slot.currentItem = null;
        draggableSlot.Clear();
        currentItem.slot = this;
        
        draggableTransform = currentItem.transform;
        draggableTransform.SetParent(transform);
        draggableTransform.position = transform.position;
        draggableTransform.localScale = new Vector3(currentItem.item.item.scaleInChest.x, currentItem.item.item.scaleInChest.y, 1);
        // The views have already moved by this point. The subclass now updates the stored data,
        // using the slot the view left.
        OnDrop(draggableSlot, currentItem.item);
    }

    #endregion

    public abstract void OnDrop(AbstractChestDropSlot from, ItemData item);

    /// <summary>
    /// A view made here is scaled to 1 and its slot field is not set, unlike the three-argument
    /// overload.
    /// </summary>
    public override void SetItem(ItemData item, bool playAnim = true)
    {
        if (currentItem != null)
        {
            currentItem.gameObject.SetActive(true);
            currentItem.SetItem(item);
            return;
        }
        var go = Instantiate(itemPrefab);
        go.transform.SetParent(parentForItem);
        go.transform.position = parentForItem.position;
        go.transform.localScale = new Vector3(1, 1, 1);
        go.transform.rotation = Quaternion.Euler(0, 0, 0);
        currentItem = go.GetComponent<ChestWindowDraggableObject>();
        go.GetComponent<ChestWindowDraggableObject>().SetItem(item);
        go.SetActive(true);
    }

    /// <summary>
    /// A null item hides the slot's view, and the view is kept for reuse.
    /// </summary>
    public override void SetItem(ItemData item, AbstractChestDropSlot parentSlot, bool playAnim = true)
    {
        if (item == null)
        {
            Clear();
            return;
        }

        if (currentItem != null)
        {
            // The data is set before the view is re-shown, so a hidden view is still inactive when
            // the item view's SetItem checks activeInHierarchy, and no add animation plays.
            currentItem.SetItem(item);
            currentItem.gameObject.SetActive(true);
            return;
        }
        var go = Instantiate(itemPrefab);
        go.transform.SetParent(parentForItem);
        go.transform.position = parentForItem.position;
        go.transform.localRotation = Quaternion.Euler(0, 0, 0);
        // slot must be set before SetItem, because SetItem reads slot.animator.
        go.GetComponent<ChestWindowDraggableObject>().slot = this;
        go.GetComponent<ChestWindowDraggableObject>().SetItem(item);
        currentItem = go.GetComponent<ChestWindowDraggableObject>();
        // Chest elements use the item's own scaleInChest, and bag slots use 0.6.
        // ChestWindowDraggableObject.OnEndDrag applies the same rule.
        if (this is ChestWindowElement)
        {
            go.transform.localScale = item.item.scaleInChest;
        }
        else
        {
            go.transform.localScale = new Vector3(0.6f,0.6f,1);
        }

        go.SetActive(true);
    }
}
