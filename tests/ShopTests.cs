/*
 * ShopTest is the base for store tests. Make builds a component with its serialized fields set
 * while it is inactive, Item and Store create purchasable items and a purchaser with billing,
 * Crystals reads the crystal balance from parameter 100, and Dispose puts the platform back to the
 * desktop. Purchases go through UnityPurchasing, where a pending purchase completes only when
 * CompletePendingPurchase is called. ShopTests covers purchase callbacks, the special offer and
 * restore. CrystalShopTests covers the main menu shop window with its rows, award window and timed
 * offer.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Base of the store, ad and trial tests: the desktop platform after each test, and a restart of
/// the program on the same data.
/// </summary>
public abstract class ShopTest : GameTest
{
    public override void Dispose()
    {
        // Tests that switch to the iPhone platform to reach restore would otherwise leave it set
        // for the next test.
        Application.platform = RuntimePlatform.LinuxPlayer;
        base.Dispose();
    }

    /// <summary>The app is closed and started again on the same data.</summary>
    protected void Restart()
    {
        NewRun();
    }

    /// <summary>A component with its serialized fields, private ones too, set before its Awake.</summary>
    protected static T Make<T>(params object[] fields) where T : Component
    {
        GameObject go = Ui(typeof(T).Name);
        go.SetActive(false);
        T c = go.AddComponent<T>();
        // Arguments come in name, value pairs. An odd count throws at fields[i + 1], and an
        // unknown name makes GetField return null, which throws on SetValue.
        for (int i = 0; i < fields.Length; i += 2)
            typeof(T).GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(c, fields[i + 1]);
        // Activating the object only now makes Awake see the fields already written.
        go.SetActive(true);
        return c;
    }

    protected static GameObject Ui(string name = "ui", Transform parent = null)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        // A null parent leaves the object at the scene root.
        go.transform.SetParent(parent);
        return go;
    }

    protected static T Ui<T>() where T : Component => Ui(typeof(T).Name).AddComponent<T>();

    protected DBController StartDB()
    {
        DBController db = Create<DBController>();
        Frames(1);
        return db;
    }

    protected static T Item<T>(string id, bool consumable = true) where T : AbstractItem
    {
        T item = Create<T>();
        item.storeID = id;
        item.IsConsumable = consumable;
        // Every item gets the same one-dollar price, so the store has price data for each product.
        item.buyAbleParams = new BuyAbleItem { price = 1, currency = "USD" };
        return item;
    }

    protected Purchaser Store(params AbstractItem[] items)
    {
        Create<BillingController>();
        Purchaser purchaser = Create<Purchaser>();
        purchaser.items = items;
        // One frame lets the purchaser and billing controller start before a test buys anything.
        Frames(1);
        return purchaser;
    }

    /// <summary>
    /// Parameter 100 does not exist until crystals are first credited; the unpaid test asserts it
    /// is null. Calling this before any credit throws NullReferenceException.
    /// </summary>
    protected static int Crystals() => DBController.Instance.GetParamData(100).IntValue;
}

public class ShopTests : ShopTest
{
    [Fact]
    public void BuyProductIDReachesTheCallerPaidOnlyWhenTheTestPays()
    {
        Purchaser purchaser = Store(Item<CrystalsAsGoods>("crystals_100"));
        List<string> answers = new List<string>();
        // The request is accepted, but with no payment before the next frame its callback is
        // expected to answer False.
        Assert.True(purchaser.BuyProductID("crystals_100", (id, ok) => answers.Add(id + ":" + ok)));
        Frames(1);
        purchaser.BuyProductID("crystals_100", (id, ok) => answers.Add(id + ":" + ok));
        // The second request is paid, so the callback list is expected to end with False followed
        // by True.
        Assert.True(UnityPurchasing.CompletePendingPurchase());
        Frames(1);
        Assert.Equal(new[] { "crystals_100:False", "crystals_100:True" }, answers);
    }

    ActionBehaviour Offer(out WearBehaviour wear)
    {
        StartDB();
        Create<CrystalController>();
        Create<WearController>();
        GameObject wearObject = new GameObject("Wear");
        // The wear object is inactive while its GUID is set, so WearBehaviour starts with the GUID
        // already present.
        wearObject.SetActive(false);
        wearObject.AddComponent<GuidForObject>().ItemGUIDString = Guid.NewGuid().ToString();
        wear = wearObject.AddComponent<WearBehaviour>();
        wearObject.SetActive(true);
        Create<SpecialActionsController>().actionWear = wear;
        InterfaceController ui = Create<InterfaceController>();
        ui.awardScreen = Ui<RollAwardScreen>();
        ui.awardScreen.icon = Ui<Image>();
        ui.awardScreen.countText = Ui<Text>();
        Create<DonatPopup>().crystalSprite = Sprite.Create(null, new Rect(), Vector2.zero, 100);
        ActionBehaviour offer = Item<ActionBehaviour>("offer", false);
        // The offer is non-consumable and grants 50 crystals.
        offer.crystalsCount = 50;
        return offer;
    }

    [Fact]
    public void PaidSpecialOfferGivesItsWearCrystalsAndAward()
    {
        ActionBehaviour offer = Offer(out WearBehaviour wear);
        Store(offer);
        offer.OnBuy(true);
        // PurchaseNow stays true from OnBuy until the payment completes, then the wear, the 50
        // crystals and the award screen showing "50" are expected.
        Assert.True(BillingController.PurchaseNow);
        UnityPurchasing.CompletePendingPurchase();
        Assert.False(BillingController.PurchaseNow);
        Assert.Equal(WearState.Used, Singleton<WearController>.Instance.GetStateOfWear(wear));
        Assert.Equal(50, Crystals());
        Assert.True(InterfaceController.instance.awardScreen.gameObject.activeSelf);
        Assert.Equal("50", InterfaceController.instance.awardScreen.countText.text);
    }

    [Fact]
    public void UnpaidOfferGivesNothing()
    {
        ActionBehaviour offer = Offer(out WearBehaviour wear);
        Store(offer);
        offer.OnBuy(true);
        // Two frames without payment are expected to end the purchase with no wear, and with no
        // crystal parameter written at all.
        Frames(2);
        Assert.False(BillingController.PurchaseNow);
        Assert.Equal(WearState.NotSold, Singleton<WearController>.Instance.GetStateOfWear(wear));
        Assert.Null(DBController.Instance.GetParamData(100));
    }

    [Fact]
    public void RestoreGivesAnOfferOnlyWhatItsRestoreSaysAndNotToAnEarlierCaller()
    {
        ActionBehaviour offer = Offer(out _);
        Purchaser purchaser = Store(offer, Item<CrystalsAsGoods>("crystals_100"));
        offer.OnBuy(true);
        UnityPurchasing.CompletePendingPurchase();
        List<string> paid = new List<string>();
        purchaser.BuyProductID("crystals_100", (id, ok) => paid.Add(id));
        UnityPurchasing.CompletePendingPurchase();
        // Restore is reached only on the iPhone platform. After it, the pack's callback still
        // holds a single entry and the balance stays at 50.
        Application.platform = RuntimePlatform.IPhonePlayer;
        BillingController.instance.RestoreCompletedTransactions();
        Assert.Equal(new[] { "crystals_100" }, paid);
        Assert.Equal(50, Crystals());
    }
}

public class CrystalShopTests : ShopTest
{
    CrystalsAsGoods pack, bigPack, special;
    DonatWindowElement packRow, bigRow, specialRow;
    AwardMainMenuWindow award;
    RectTransform content;

    DonatWindowElement Row(CrystalsAsGoods item, Text timer = null)
    {
        // Every row gets an item and a price label. The timer stays null except on the special
        // offer's row.
        DonatWindowElement row = Make<DonatWindowElement>("item", item, "lbl_price", Ui<Text>(), "_actionTimer", timer);
        return row;
    }

    /// <summary>The main menu's crystal shop: a 100 and a 500 pack, and the special offer.</summary>
    void MenuShop()
    {
        StartDB();
        Create<SoundsController>();
        pack = Item<CrystalsAsGoods>("crystals_100");
        pack.money = 100;
        bigPack = Item<CrystalsAsGoods>("crystals_500");
        bigPack.money = 500;
        special = Item<CrystalsAsGoods>("special", false);
        special.money = 1000;
        Store(pack, bigPack, special);
        packRow = Row(pack);
        bigRow = Row(bigPack);
        specialRow = Row(special, Ui<Text>());
        // The award window is built with its icon, count and two animated rects, then deactivated
        // until a purchase shows it.
        award = Make<AwardMainMenuWindow>("_iconAward", Ui<Image>(), "_countAward", Ui<Text>(),
            "_sphereRectTransform", Ui("sphere").transform, "_spotsRectTransform", Ui("spots").transform);
        award.gameObject.SetActive(false);
        content = (RectTransform)Ui("content").transform;
        // The popup is given all three rows, the special offer item, and the content rect whose
        // height it sets from the row count.
        Create<DogsChoiser>().DonatPopupMainMenuScript = Make<DonatPopupMainMenu>("_awardMainMenuWindow", award,
            "_donatWindowElement", new[] { packRow, bigRow, specialRow }, "_actionBuyableItem", special,
            "_popupImage", Ui("popup").transform, "_closeButton", Ui<Animator>(), "_content", content);
    }

    [Fact]
    public void BuyingAPackCreditsItsCrystalsAndShowsTheAward()
    {
        MenuShop();
        // Three rows of 155 each give a content height of 465.
        Assert.Equal(3 * 155, content.sizeDelta.y);
        packRow.Buy();
        UnityPurchasing.CompletePendingPurchase();
        Assert.Equal(100, Crystals());
        Assert.True(award.gameObject.activeSelf);
        // Forty frames later the award window is expected to have hidden itself again.
        Frames(40);
        Assert.False(award.gameObject.activeSelf);
    }

    [Fact]
    public void SpecialOfferCountsDownAndEndsOnceBought()
    {
        MenuShop();
        // The first launch is set to 24 hours minus 5 minutes 7.5 seconds ago, so 5:07.5 of the
        // offer remain. The timer is expected to show "05:07", dropping the half second.
        PlayerPrefs.SetString("action_first_launch", DateTime.UtcNow.AddHours(-24).AddSeconds(5 * 60 + 7.5).ToBinary().ToString());
        Frames(1);
        Text timer = (Text)typeof(DonatWindowElement).GetField("_actionTimer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(specialRow);
        Assert.Equal("05:07", timer.text);
        specialRow.Buy();
        UnityPurchasing.CompletePendingPurchase();
        Assert.Equal(1, PlayerPrefs.GetInt("buy_action_good"));
        // Buying the offer stores buy_action_good as 1 and hides only the special row; the normal
        // pack rows stay shown.
        Assert.False(specialRow.gameObject.activeSelf);
        Assert.True(packRow.gameObject.activeSelf);
    }

    [Fact]
    public void ANewInstallsOfferCountsDownItsFirstDayAndALaterLaunchKeepsThatDay()
    {
        MenuShop();
        Frames(1);
        // With no stored first launch, the offer is expected to start a full day, so the timer
        // reads 23:59 and some seconds.
        Assert.StartsWith("23:59:", ((Text)typeof(DonatWindowElement).GetField("_actionTimer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(specialRow)).text);
        string first = PlayerPrefs.GetString("action_first_launch");
        Restart();
        StartDB();
        // The first-launch time written on the first run must survive the restart unchanged.
        Assert.Equal(first, PlayerPrefs.GetString("action_first_launch"));
    }

    [Fact]
    public void APaymentCreditsTheProductPaidNotTheOneClickedLast()
    {
        MenuShop();
        packRow.Buy();
        bigRow.Buy();
        // Two rows are clicked but only one payment completes. The balance is expected to be the
        // first pack's 100, with no exception logged.
        UnityPurchasing.CompletePendingPurchase();
        Frames(2);
        Assert.Equal(100, Crystals());
        Assert.Empty(Logs.FindAll(l => l.StartsWith("Exception")));
    }
}
