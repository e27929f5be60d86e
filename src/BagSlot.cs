/*
 * Shows an inventory item's icon in a plain bag slot. The AspectRatioFitter is set to the sprite's
 * width-to-height ratio. The three-argument SetItem does nothing, and Clear only hides the icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class BagSlot : SlotContainer
{
    public ItemData item;
    public Image icon;
    public AspectRatioFitter fitter;
    
    public override void SetItem(ItemData item, bool playAnim = true)
    {
        if (item != null)
        {
            // The item field is replaced only for a non-null item.
            this.item = item;
        }
        else
        {
            // No item: the slot shows empty, as the other SetItem does for a null item.
            Clear();
            return;
        }
        icon.sprite = item.item.GetIcon();
        // For example, a sprite 64 wide and 32 high gives a ratio of 2.
        fitter.aspectRatio = icon.sprite.bounds.size.x/ icon.sprite.bounds.size.y;
        icon.gameObject.SetActive(true);
        // The add animation plays only when the slot is visible in the hierarchy and playAnim is
        // true.
        if (gameObject.activeInHierarchy && playAnim) {
            PlayAddAnimation();
        }
    }

    public void SetItem(LocationItemData item)
    {
        if (item == null)
        {
            icon.sprite = null;
            icon.gameObject.SetActive(false);
        }
        else
        {
            icon.sprite = item.icon;
            icon.gameObject.SetActive(true);
            // If no fitter was assigned, it is looked up on the icon on first use.
            if (fitter == null)
            {
                fitter = icon.GetComponent<AspectRatioFitter>();
            }
            fitter.aspectRatio = icon.sprite.bounds.size.x / icon.sprite.bounds.size.y;
        }
    }
    


    public override void SetItem(ItemData item, AbstractChestDropSlot parentSlot, bool playAnim = true)
    {
    }

    public override void Clear()
    {
        // The item field keeps the last item after the icon is hidden.
        icon.gameObject.SetActive(false);
    }
}
