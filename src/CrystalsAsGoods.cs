using UnityEngine;

/// <summary>
/// A pack of crystals, sold in the shop or lying in the world. Bought or picked up, it adds its
/// crystals to the balance instead of going to the bag.
/// </summary>
public class CrystalsAsGoods : AbstractItem
{
    public int money;

    public override void FinishBuy(bool withEvent)
    {
        Singleton<CrystalController>.Instance.AddCrystals(money);
        if (withEvent)
        {
            InterfaceController.instance.awardScreen.Show(GetIcon(), money);
        }
    }

    public override void OnPickUp()
    {
        FinishBuy(false);
    }
}
