using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One slot of the item panel: the item's icon and count, and the lock while the bag slot is
/// blocked. A click (its button) goes to ItemPanelController.OnClickToSlot.
/// </summary>
public class InventoryElement : MonoBehaviour
{
    /// <summary>
    /// Set while the slot shows the tutorial TNT, which is used without touching the inventory.
    /// </summary>
    public bool isTutorialNow;
    public int slotNumber;
    public AbstractItem item;
    public Image icon;
    public Text countText;
    /// <summary>
    /// Shown while the slot is blocked.
    /// </summary>
    public GameObject[] blockedObjects;

    public void Init(ItemData data)
    {
        isTutorialNow = false;
        if (data == null)
        {
            Show(null, 0);
        }
        else
        {
            Show(data.item, data.count);
        }
    }

    /// <summary>
    /// Shows the tutorial TNT of the in-game TNT lesson in this slot.
    /// </summary>
    public void TempInitForTutorial()
    {
        isTutorialNow = true;
        Show(Singleton<IngameTutorial>.Instance.tnt, 1);
    }

    public void Clear()
    {
        Show(null, 0);
    }

    /// <summary>
    /// In the ring layout the lock hangs below the slot, in the column beside it: its offset keeps
    /// its size and takes the side.
    /// </summary>
    public void SetBlockedObjectsToDown(bool down)
    {
        foreach (GameObject blocked in blockedObjects)
        {
            Vector3 position = blocked.transform.localPosition;
            position.y = down ? -Mathf.Abs(position.y) : Mathf.Abs(position.y);
            blocked.transform.localPosition = position;
        }
    }

    /// <summary>
    /// The count goes on the side away from the screen edge that the column opened at.
    /// </summary>
    public void CheckSide()
    {
        Vector3 position = countText.transform.localPosition;
        position.x = ItemPanelController.openedOnRightSide ? -Mathf.Abs(position.x) : Mathf.Abs(position.x);
        countText.transform.localPosition = position;
    }

    /// <summary>
    /// Keeps the lock in step with the inventory; the panel also calls it each frame while open.
    /// </summary>
    public void Update()
    {
        bool blocked = Singleton<InventoryItemsController>.Instance.IsBlocked(slotNumber);
        foreach (GameObject blockedObject in blockedObjects)
        {
            blockedObject.SetActive(blocked);
        }
    }

    public void OnClick()
    {
        ItemPanelController.OnClickToSlot(this);
    }

    private void Show(AbstractItem shown, int count)
    {
        item = shown;
        icon.sprite = shown != null ? shown.GetIcon() : null;
        icon.gameObject.SetActive(shown != null);
        countText.text = count > 1 ? count.ToString() : string.Empty;
    }
}
