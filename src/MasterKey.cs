/*
 * An inventory item whose icon is its sprite renderer's sprite; buying it first records the
 * purchase with the inventory controller and then puts the item into a slot.
 */
using UnityEngine;
public class MasterKey : AbstractItem,IGuidObject,ICanBeAddedToPanel, IBuyAble
{
    public SpriteRenderer Renderer;
    public override Sprite GetIcon()
    {
        return Renderer.sprite;
    }
    #region IBuyAble
    public GameObject Object{get;private set;}

    public Sprite IconForPanel {  get; private set; }

    public override bool ClickFromPanel()
    {
        return false;
    }
    #endregion

    #region IGuidObject
    public string ItemGUIDString { get; private set; }
    /// <summary>
    /// The bool is passed through unchanged to SetItemToSlot, together with slot index -1.
    /// </summary>
    public void OnBuy(bool NaN)
    {
        Singleton<InventoryItemsController>.Instance.SaveBuyInfoMasterKey();
        Singleton<InventoryItemsController>.Instance.SetItemToSlot(this, NaN,-1);
    }
    #endregion
}
