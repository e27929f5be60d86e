/*
 * The draggable item view inside chest-window slots. Only one drag runs at a time, held in the
 * static draggableItem. Starting a drag remembers the slot and position, moves the view under the
 * window at drag scale, and stops it blocking raycasts so the slot under the pointer receives
 * OnDrop. That drop may change slot. Ending the drag reparents the view to slot.parentForItem with
 * slot scaling and clears draggableItem.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ChestWindowDraggableObject : MonoBehaviour , IBeginDragHandler, IEndDragHandler, IDragHandler
{
    public static ChestWindowDraggableObject draggableItem;
    private Vector3 startPosition;
    public AbstractChestDropSlot slot;
    public AbstractChestDropSlot prentSlot;
    public CanvasGroup canvasGroup;
    public ItemData item;
    public Transform parentForDrag;
    public Image icon;
    public AspectRatioFitter fitter;

    #region IBeginDragHandler Members

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (draggableItem != null)
        {
            // A second drag is ignored while another view is held.
            return;
        }
        draggableItem = this;
        prentSlot = slot;
        startPosition = transform.position;
        transform.parent = ChestWindowController.Instance.transform;
        transform.localScale = new Vector3(100,100,1);
        // With raycasts off, the pointer reaches the slot beneath the view instead of the view
        // itself.
        canvasGroup.blocksRaycasts = false;
        SoundsController.instance.PlaySoundUI(AudioTypes.OBJECT_TAKE_BAG);
    }

    #endregion

    #region IEndDragHandler Members

    public void OnEndDrag(PointerEventData eventData)
    {
        // An unchanged slot means no drop moved the view.
        if(prentSlot == slot)
        { 
            transform.position = startPosition;
        }
        transform.parent = slot.parentForItem;
        // This runs after the reparenting, so a chest element ancestor gives the item's
        // scaleInChest and anything else gives 0.6. The next line forces z to 1.
        transform.localScale = GetComponentInParent<ChestWindowElement>() != null ? item.item.scaleInChest : new Vector3(0.6f, 0.6f, 1);
        transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, 1);
        transform.localPosition = Vector3.zero;
        draggableItem = null;
        canvasGroup.blocksRaycasts = true;
    }

    #endregion

    #region IDragHandler Members

    public void OnDrag(PointerEventData eventData)
    {
        // The pointer's screen position is converted through the main camera, and z is flattened
        // to 0.
        var position = Camera.main.ScreenToWorldPoint(eventData.position);
        position.z = 0;
        transform.position = position;
    }

    #endregion

    public void SetItem(ItemData item)
    {
        this.item = item;
        icon.sprite = item.item.GetIcon();
        // The fitter is updated only when there is a sprite. The icon is shown either way.
        if (icon.sprite != null)
        {
            fitter.aspectRatio = icon.sprite.bounds.size.x / icon.sprite.bounds.size.y;
        }

        icon.gameObject.SetActive(true);
        if (gameObject.activeInHierarchy)
        {
            // The add animation is skipped while the slot's animator is in a transition named In.
            if (!slot.animator.GetAnimatorTransitionInfo(0).IsName("In"))
            {
                slot.PlayAddAnimation();
            }
        }
    }
}
