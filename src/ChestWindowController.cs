/*
 * Runs the chest window. On Awake it fills the chest elements from
 * InventoryItemsController.chestItems and then follows OnChestItemsChange. It drives the window's
 * In and Out animations together with the bag panel and a button animator. Hide is guarded by a
 * closing flag that OnDisable resets. A forced close first ends any drag in progress, then hides
 * the content and turns the mask back on.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ChestWindowController : AbstractWindow<ChestWindowController>
{
    public Animation animator;
    public GameObject content;
    public BagPanel bagPanel;
    public ChestWindowElement[] elements;
    public Animator buttonAnimator;
    public Mask mask;
    public Image maskImage;

    private bool closing = false;
    
    public ChestWindowController()
    {
        // Instance is set when the object is constructed, before Awake runs.
        Instance = this;
    }

    private void Awake()
    {
        elements.ToList().ForEach(element => {element.Clear();});
        // The key -1 is skipped. Every other key is used directly as an index into elements.
        InventoryItemsController.Instance.chestItems.ToList().ForEach(pair => {if(pair.Key!=-1)elements[pair.Key].SetItem(pair.Value, false);});
        InventoryItemsController.Instance.OnChestItemsChange += InstanceOnOnChestItemsChange;
    }

    private void InstanceOnOnChestItemsChange(int i, ItemData itemData)
    {
        elements[i].SetItem(itemData);
    }

    protected override void OnForceClose()
    {
        base.OnForceClose();
        if (ChestWindowDraggableObject.draggableItem != null)
        {
            // OnEndDrag does not read the event, so a fresh event on the current EventSystem is
            // enough to put the dragged view back.
            ChestWindowDraggableObject.draggableItem.OnEndDrag(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current));
        }
        DisableContent();
        EnableMask();
    }

    public override void OnDisable()
    {
        base.OnDisable();
        closing = false;
    }

    public override void Hide()
    {
        // Hide is ignored while a close is already running or while the In clip is still playing.
        // OnDisable clears the flag, so the next opening can be closed.
        if (closing || (animator.isPlaying && animator.clip.name == "In"))
        {
            return;
        }

        closing = true;
        base.Hide();
        animator.Play("Out");
        bagPanel.Hide();
        buttonAnimator.Play("Out");
        // Updating the animator by one frame's time makes the new state take effect immediately.
        buttonAnimator.Update(Time.deltaTime);
    }

    protected override void ContinueShow()
    {
        gameObject.SetActive(true);
        // Setting the clip to In lets Hide's guard recognise the opening animation.
        animator.clip = animator["In"].clip;
        animator.Play();
        buttonAnimator.Play("In");
        buttonAnimator.Update(Time.deltaTime);
        bagPanel.Show();
        // Sampling applies the clip's first frame at once.
        animator.Sample();
        elements.ToList().ForEach(element => { element.animator.Update(Time.deltaTime);});
    }

    public override void Show()
    {
        base.Show();
    }

    public void Disable()
    {
        OnHide();
        gameObject.SetActive(false);
    }

    public void EnableContent()
    {
        content.SetActive(true);
    }
    
    public void DisableContent()
    {
        content.SetActive(false);
    }

    public void EnableMask()
    {
        mask.enabled = true;
        maskImage.enabled = true;
    }
    
    public void DisableMask()
    {
        mask.enabled = false;
        maskImage.enabled = false;
    }
}
