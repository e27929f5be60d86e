/*
 * Base for inventory slot views. It holds the slot number, the blocking overlay objects and an
 * Animator with configurable state names. Subclasses supply item display and clearing.
 */
using UnityEngine;

public abstract class SlotContainer : MonoBehaviour
{
    public string animNameIn = "In";
    public string animNameOut = "Out";
    public string animNameAddItem = "AddItem";
    public int slotNumber;
    public GameObject[] blockGO;
    public Animator animator;
    public abstract void SetItem(ItemData item, bool playAnim = true);
    public abstract void SetItem(ItemData item, AbstractChestDropSlot parentSlot, bool playAnim = true);
    public abstract void Clear();
    
    public void PlayAddAnimation()
    {
        // Layer 0 at time 0 restarts the state from the beginning, even if it is already playing.
        animator.Play(animNameAddItem, 0, 0);
    }
    
    public void Show()
    {
        animator.Play(animNameIn,0,0);
        // The immediate update applies the In state's first pose in this frame.
        animator.Update(Time.deltaTime);
    }

    public void Hide()
    {
        animator.Play(animNameOut);
    }

    public void SetBlocked(bool isBlocked)
    {
        foreach (var go in blockGO)
        {
            go.SetActive(isBlocked);
        }
    }
}
