/*
 * Tests for buying skill upgrades: one skill upgraded directly through its UpgradeBehaviour, all
 * five skills at once through CommonUpgradePopup with the gold alert as fallback, and the button
 * handler that opens UpgradeWindow. Each test opens the game screen first and seeds money through
 * MoneyController, so assertions compare the shared balance before and after each step. The popup
 * test builds the alert and the popup by hand before ShowWindow is called, because the popup reads
 * every field it is given.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SkillUpgradeTests : GameScreenTest
{
    /// <summary>
    /// The shared balance held by MoneyController, read after each step.
    /// </summary>
    static int Money
    {
        get { return MoneyController.Instance.Money; }
    }

    [Fact]
    public void UpgradingSpendsThePriceAndSavesTheLevel()
    {
        OpenScreen();
        db.AddObject(new DBParametrData(2001) { IntValue = 2 });
        UpgradeBehaviour food = FoodController.Instance.Upgrader;
        food.Load(1);
        MoneyController.Instance.AddMoney(150);
        bool raised = false;
        food.OnUpgrade += () => raised = true;

        food.Upgrade();

        // 150 minus a price of 100 leaves 50, the level reads 3 and OnUpgrade has fired.
        Assert.Equal(50, Money);
        Assert.Equal(3, food.GetUpgradeLevel());
        Assert.True(raised);
        // A fresh upgrader loading the same index must also read 3, so the level has been written
        // to storage and not only held in memory.
        UpgradeBehaviour reloaded = NewUpgrader();
        reloaded.Load(1);
        Assert.Equal(3, reloaded.GetUpgradeLevel());
        // A second upgrade with 50 left changes neither the level nor the balance.
        food.Upgrade();
        Assert.Equal(3, food.GetUpgradeLevel());
        Assert.Equal(50, Money);
    }

    [Fact]
    public void ThePopupUpgradesEverySkillForTheSumOrAsksForGold()
    {
        OpenScreen();
        UniversalAlertWindow alert = Create<UniversalAlertWindow>();
        alert.notGoldContent = new GameObject("notGold");
        alert.notInternetContent = new GameObject("notInternet");
        alert.priceText = alert.gameObject.AddComponent<Text>();
        alert.gameObject.SetActive(false);
        CommonUpgradePopup popup = BuildPopup();
        // 40 gold is 10 short of the 50 the popup shows, so the first Upgrade must fall back to
        // the alert.
        MoneyController.Instance.AddMoney(40);
        Assert.Equal(0, UpgradeBehaviour.GetCurrentLevelOfDog());

        CommonUpgradePopup.ShowWindow();
        Assert.Equal("50", popup.priceText.text);
        popup.Upgrade();

        // Nothing is bought on failure: the alert shows its missing-gold content with the same
        // price of 50, and the bag skill stays at 0.
        Assert.True(alert.gameObject.activeSelf && alert.notGoldContent.activeSelf);
        Assert.Equal("50", alert.priceText.text);
        Assert.Equal(0, BagController.Instance.Upgrader.GetUpgradeLevel());
        // Topping up to 60 and retrying pays 50 once, leaving 10, and raises all five skills to
        // level 1.
        MoneyController.Instance.AddMoney(20);
        alert.Retry();
        Assert.Equal(10, Money);
        foreach (UpgradeBehaviour up in new[] { FoodController.Instance.Upgrader, ScareController.Instance.Upgrader, BagController.Instance.Upgrader, HealthController.Instance.Upgrader, LightController.Instance.Upgrader })
            Assert.Equal(1, up.GetUpgradeLevel());
        // After the purchase the shown price rises to 100 and the dog level reads 1.
        Assert.Equal("100", popup.priceText.text);
        Assert.Equal(1, UpgradeBehaviour.GetCurrentLevelOfDog());
    }

    /// <summary>
    /// Builds the popup with every field it uses set: three slots under the first row, two under
    /// the second, all created through Inactive.
    /// </summary>
    CommonUpgradePopup BuildPopup()
    {
        GameObject go = Inactive("CommonUpgradePopup");
        CommonUpgradePopup popup = go.AddComponent<CommonUpgradePopup>();
        popup.progressAnimations = new List<Animation>();
        popup.horyzontals = new[] { Inactive("row1", go).transform, Inactive("row2", go).transform };
        popup.parentForDisabled = Inactive("disabled", go).transform;
        popup.FoodSlot = Inactive("food", popup.horyzontals[0].gameObject);
        popup.FearSlot = Inactive("fear", popup.horyzontals[0].gameObject);
        popup.BagSlot = Inactive("bag", popup.horyzontals[0].gameObject);
        popup.HealthSlot = Inactive("health", popup.horyzontals[1].gameObject);
        popup.EyeSlot = Inactive("eye", popup.horyzontals[1].gameObject);
        popup.windowAnimator = go.AddComponent<Animation>();
        popup.closeButtonAnimator = Child<Animation>(go);
        popup.priceText = Child<Text>(go);
        popup.button = Inactive("button", go);
        popup.maxText = Inactive("max", go);
        return popup;
    }

    [Fact]
    public void TheUpgradeButtonsOpenTheUpgradeWindow()
    {
        OpenScreen();
        UpgradeWindow window = Inactive("UpgradeWindow").AddComponent<UpgradeWindow>();
        CommonUpgradeButtonHandler handler = Create<CommonUpgradeButtonHandler>();
        handler.button = new List<Button> { Child<Button>(handler.gameObject) };
        // A frame passes before the click so the created components get their start-up calls.
        Frames(1);

        handler.button[0].onClick.Invoke();

        Assert.True(window.gameObject.activeSelf);
        Assert.True(InterfaceController.instance.IsAnyWindowsOpened());
    }
}
