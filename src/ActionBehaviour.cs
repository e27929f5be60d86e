/*
 * Represents a special offer that can be bought with real money: OnBuy passes the store ID to the
 * billing controller, and FinishBuy grants the offer. FinishBuy reports the purchase, grants the
 * extra for the offer's type, adds the crystals and shows the award screen. FinishRestore gives
 * back only the lasting maximum unlimited energy.
 */
using System;
using System.Collections;
using UnityEngine;

public class ActionBehaviour : AbstractItem, IBuyAble
{
    public int actionID;
    public int crystalsCount;
    public SPECIAL_ACTION_TYPES type;
    public float energyWeeks;
    public bool welcomeBonus;

    public Guid ItemGUID { get; private set; }
    public string ItemGUIDString { get; private set; }

    public override Sprite GetIcon()
    {
        return null;
    }

    public override void OnBuy(bool b)
    {
        BillingController.instance.BuyItem(storeID);
    }

    public override void OnGetByRoll(int count, bool sound, Vector2? notNeedParam)
    {

    }

    /// <summary>
    /// The event reports actionID under "Number". Crystals are added and the award screen is shown
    /// for every type, including types the switch does not handle and offers whose crystalsCount is
    /// zero.
    /// </summary>
    public override void FinishBuy(bool withEvent)
    {
        var param = new Hashtable();
        param.Add("Number", this.actionID);
        GameCenterController.ReportEvent("BUY_ACTION", param);

        switch (type)
        {
            case SPECIAL_ACTION_TYPES.CRYSTAL_WEAR:
                Singleton<WearController>.Instance.SetWearAsBoughtAndPutOn(Singleton<SpecialActionsController>.Instance.GetWearForAction());
                break;
            case SPECIAL_ACTION_TYPES.ENERGY:
                Singleton<EnergyController>.Instance.OnBuyUnlimEnergy(UnlimEnergyType.WEEK);
                break;
            case SPECIAL_ACTION_TYPES.UNLIM_ENERGY_CRYSTALS:
                Singleton<EnergyController>.Instance.OnBuyUnlimEnergy(UnlimEnergyType.MAX);
                break;
        }
        Singleton<CrystalController>.Instance.AddCrystals(crystalsCount);
        InterfaceController.instance.awardScreen.Show(Singleton<DonatPopup>.Instance.crystalSprite, crystalsCount);
    }

    /// <summary>
    /// A restore adds no crystals and no wear. Only UNLIM_ENERGY_CRYSTALS gets anything back.
    /// </summary>
    public void FinishRestore()
    {
        switch (type)
        {
            case SPECIAL_ACTION_TYPES.CRYSTAL_WEAR:
                break;
            case SPECIAL_ACTION_TYPES.ENERGY:
                break;
            case SPECIAL_ACTION_TYPES.UNLIM_ENERGY_CRYSTALS:
                Singleton<EnergyController>.Instance.OnBuyUnlimEnergy(UnlimEnergyType.MAX);
                break;
        }
    }
}
