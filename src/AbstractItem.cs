using System;
using SmartLocalization;
using UnityEngine;

/// <summary>
/// Base of every item the player can own, buy or get as an award. The item is known by the GUID of
/// its prefab (GuidForObject); bags, chests and awards hold the prefab itself.
/// </summary>
public abstract class AbstractItem : MonoBehaviour
{
    public string storeID;
    public bool IsConsumable;
    public bool canUseOnGround;
    public Vector3 scaleInChest = Vector3.one;
    public Sprite icon;
    public string nameKey;
    public BuyAbleItem buyAbleParams;

    public Guid ItemGUID
    {
        get
        {
            GuidForObject guid = GetComponent<GuidForObject>();
            return guid != null ? guid.ItemGUID : Guid.Empty;
        }
    }

    public string ItemGUIDString
    {
        get
        {
            GuidForObject guid = GetComponent<GuidForObject>();
            return guid != null ? guid.ItemGUIDString : null;
        }
    }

    public virtual Sprite GetIcon()
    {
        return icon;
    }

    public string GetName()
    {
        return LanguageManager.Instance.GetTextValue(nameKey);
    }

    public BuyAbleItem GetBuyAbleParams()
    {
        return buyAbleParams;
    }

    /// <summary>
    /// Using the item from the inventory panel; true when it was used up. A plain item cannot be
    /// used.
    /// </summary>
    public virtual bool ClickFromPanel()
    {
        return false;
    }

    /// <summary>
    /// Buying starts the store purchase of storeID; the item is granted by FinishBuy once the store
    /// reports it paid.
    /// </summary>
    public virtual void OnBuy(bool withEvent)
    {
        BillingController.instance.BuyItem(storeID);
    }

    /// <summary>
    /// The store reported the item paid: it goes to the bag, or to the chest when the bag has no
    /// room.
    /// </summary>
    public virtual void FinishBuy(bool withEvent)
    {
        try
        {
            Singleton<InventoryItemsController>.Instance.SetItemToSlot(this, true, -1);
        }
        catch (NotEnoughEmptySlotsException)
        {
            Singleton<InventoryItemsController>.Instance.SetItemToSlot(this, false, -1);
        }
    }

    /// <summary>
    /// Picked up where it lies: it goes to the bag, onto its own kind where it stacks. With no room
    /// in the bag it throws NotEnoughEmptySlotsException and stays lying.
    /// </summary>
    public virtual void OnPickUp()
    {
        Singleton<InventoryItemsController>.Instance.SetItemToSlot(this, true, -1);
    }

    /// <summary>
    /// An award (roulette, achievement, task): count of the item drop into the world at the
    /// position, or at the player when none is given, to be picked up there.
    /// </summary>
    public virtual void OnGetByRoll(int count, bool sound, Vector2? position)
    {
        Vector2 at = position ?? (Vector2)Singleton<PlayerController>.Instance.transform.position;
        for (int i = 0; i < count; i++)
        {
            Singleton<ItemsController>.Instance.SpawnFreeUseableItems(ItemGUIDString, at.x, at.y);
        }
        if (sound)
        {
            SoundsController.instance.PlaySound(AudioTypes.ROULETTE_AWARD);
        }
    }
}
