/*
 * Tests for selling the bag at the trash spot. BuildTrash places the spot at x 5 with a progress
 * bar whose onFilled event starts the sale, and sets the price per item to 7, which the tests use
 * to check the money earned. The trigger methods are called directly with null colliders, and the
 * dog's movement on the game screen decides whether the bar shows.
 */
using SmartLocalization.Editor;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TrashTests : GameScreenTest
{
    TrashTrigger trash;
    ProgressBarController bar;

    /// <summary>The trash spot at x 5 with its bar, which sells the bag when full, as the scene wires it.</summary>
    void BuildTrash()
    {
        GameObject spot = new GameObject("Trash");
        spot.transform.position = new Vector3(5, 0, 0);
        bar = Inactive("bar", spot).AddComponent<ProgressBarController>();
        bar.slider = bar.gameObject.AddComponent<Slider>();
        trash = spot.AddComponent<TrashTrigger>();
        trash.progressBar = bar;
        // The bar filling up is what starts the sale.
        bar.onFilled.AddListener(trash.StartSell);
        BagController.Instance.itemPrice = 7;
    }

    [Fact]
    public void IdleInTheZoneWithItemsTheBarFillsAndSellsTheBag()
    {
        OpenScreen();
        BuildTrash();
        BagController.Instance.AddItem("a");
        BagController.Instance.AddItem("b");

        // Entering with items while the dog is at rest shows the bar at 0; 25 frames fill it.
        trash.OnTriggerEnter2D(null);
        Assert.True(bar.gameObject.activeSelf);
        Assert.Equal(0f, bar.slider.value);
        Frames(25);

        // Both items sell at 7 each, 14 in all; the bar hides and the spot stays at x 5.
        Assert.False(BagController.Instance.HaveItems());
        Assert.Equal(14, MoneyController.Instance.Money);
        Assert.False(bar.gameObject.activeSelf);
        Assert.Equal(5f, trash.transform.position.x);
    }

    [Fact]
    public void TheBarShowsOnlyWhileTheDogStandsInTheZoneWithItems()
    {
        OpenScreen();
        BuildTrash();
        // With an empty bag the bar stays hidden.
        trash.OnTriggerEnter2D(null);
        Assert.False(bar.gameObject.activeSelf);
        trash.OnTriggerExit2D(null);

        BagController.Instance.AddItem("a");
        // A moving dog does not show the bar; stopping shows it and moving again hides it.
        dog.Move(Direction.Right);
        trash.OnTriggerEnter2D(null);
        Assert.False(bar.gameObject.activeSelf);
        dog.JustStopDog();
        Assert.True(bar.gameObject.activeSelf);
        dog.Move(Direction.Left);
        Assert.False(bar.gameObject.activeSelf);
        trash.OnTriggerExit2D(null);
        // Once the dog has left the zone, stopping no longer shows the bar.
        dog.JustStopDog();
        Assert.False(bar.gameObject.activeSelf);
    }

    [Fact]
    public void TheSellButtonDoesNotOpenOnAnEmptyBag()
    {
        OpenScreen();
        WorldButton button = Inactive("WorldButton").AddComponent<WorldButton>();
        button.icon = Child<Image>(button.gameObject);
        button.text = Child<LocalizedText>(button.gameObject);
        button.animation = button.gameObject.AddComponent<Animation>();
        button.priceCrystal = Child<Image>(button.gameObject);
        button.priceText = Child<Text>(button.gameObject);
        button.arrow = Inactive("arrow", button.gameObject);
        // The SELL settings give the button its text key.
        InterfaceController.instance.worldButtonSettings = new[] { new WorldButtonSettings { type = WorldButtonsTypes.SELL, text = "UI.WorldButtons.Open" } };
        TrashButtonTrigger trigger = Create<TrashButtonTrigger>();
        trigger.type = WorldButtonsTypes.SELL;
        trigger.button = button;

        // An empty bag keeps the sell button closed; with one item, entering opens it set to SELL.
        trigger.OnTriggerEnter2D(null);
        Assert.False(button.gameObject.activeSelf);
        trigger.OnTriggerExit2D(null);

        BagController.Instance.AddItem("a");
        trigger.OnTriggerEnter2D(null);
        Assert.True(button.gameObject.activeSelf);
        Assert.Equal(WorldButtonsTypes.SELL, button.currentType);
    }
}
