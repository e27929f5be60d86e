/*
 * Drives the world button through its zones without physics: each test builds the screen with
 * Interface, makes a trigger pointed at the shared button, calls its enter and exit callbacks
 * directly with the player's collider, then clicks and checks what that button type did. Interface
 * must run first, since Zone, Hiding and every test read the button it fills in. The button starts
 * disabled, so any showing is the zone's doing. Hiding reads the button clip's speed, OnEndTrigger
 * is called by hand for the clip's end, and Dispose restores the static level.
 */
using System.Linq;
using DiggyDog.Tunnel;
using SmartLocalization.Editor;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WorldButtonTests : GameTest
{
    /// <summary>
    /// Shared by Interface, Zone, Hiding and every test; all zones here drive this one button.
    /// </summary>
    WorldButton button;
    Collider2D player;

    /// <summary>
    /// The game screen a world button works in: the interface with the settings of the types, the
    /// window framework's controllers, the closed item panel, the player, and the button itself,
    /// disabled until a zone shows it.
    /// </summary>
    void Interface(params WorldButtonsTypes[] types)
    {
        Create<DBController>();
        // Each type gets the key "UI.WorldButtons." plus its name, so ACHIEVEMENTS gives
        // "UI.WorldButtons.ACHIEVEMENTS", the key the first test expects on the button's text.
        Create<InterfaceController>().worldButtonSettings = types.Select(t => new WorldButtonSettings { type = t, text = "UI.WorldButtons." + t }).ToArray();
        Create<SoundsController>();
        Create<AutoEatController>();
        Create<SleepController>();
        Create<VegetableAutoSleepController>().enabled = false;
        GameObject panel = new GameObject("ItemPanel");
        // Made inactive before ItemPanelController is added, so that component's Awake waits until
        // something shows the panel.
        panel.SetActive(false);
        Create<InventoryItemsController>().itemPanelController = panel.AddComponent<ItemPanelController>();
        player = Create<PlayerController>().gameObject.AddComponent<BoxCollider2D>();

        button = Create<WorldButton>();
        button.animation = button.gameObject.AddComponent<Animation>();
        button.icon = new GameObject("icon").AddComponent<Image>();
        // The object is created with a Text already on it, beside the LocalizedText added here.
        button.text = new GameObject("text", typeof(Text)).AddComponent<LocalizedText>();
        button.priceCrystal = new GameObject("crystal").AddComponent<Image>();
        button.priceText = new GameObject("price").AddComponent<Text>();
        button.arrow = new GameObject("arrow");
        // One frame lets the created components start while the button is still active; only after
        // that is it disabled.
        Frames(1);
        button.gameObject.SetActive(false);
    }

    public override void Dispose()
    {
        // The level is static, and a new LevelController starts from it.
        LevelController.currentLevel = 0;
        base.Dispose();
    }

    T Zone<T>(WorldButtonsTypes type) where T : WorldButtonTrigger
    {
        T zone = Create<T>();
        zone.type = type;
        zone.button = button;
        return zone;
    }

    bool Hiding
    {
        // The tests take a clip speed of 1 as the hide run playing; a shown button leaves it at
        // another value.
        get { return button.animation[WorldButton.ANIMATION_NAME].speed == 1; }
    }

    [Fact]
    public void EnteringAZoneShowsItsButtonAndTheClickOpensTheAchievementsWindow()
    {
        Interface(WorldButtonsTypes.ACHIEVEMENTS);
        Create<AchievementsController>();
        Create<LightController>().mainShadow = new GameObject("shadow");
        GameObject windowObject = new GameObject("AchievementWindow");
        // Inactive so that the click is what activates the window; GetAnyWindowOpen then finds
        // this object.
        windowObject.SetActive(false);
        AchievementWindow window = windowObject.AddComponent<AchievementWindow>();
        window.ScrollRect = windowObject.AddComponent<ScrollRect>();
        window.scaler = windowObject.AddComponent<CanvasScaler>();
        WorldButtonTrigger zone = Zone<WorldButtonTrigger>(WorldButtonsTypes.ACHIEVEMENTS);

        zone.OnTriggerEnter2D(player);
        Assert.True(button.gameObject.activeSelf);
        Assert.False(Hiding);
        Assert.Equal("UI.WorldButtons.ACHIEVEMENTS", button.text.localizedKey);

        button.OnClick();
        Assert.True(windowObject.activeSelf);
        Assert.Same(windowObject, InterfaceController.instance.GetAnyWindowOpen());
        Assert.True(Hiding);
        // Logs gathers the run's log lines, and none may be an exception even though every
        // assertion held.
        Assert.DoesNotContain(Logs, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void ZonesPlaceTheirButtonOnceRefuseWhereTheyMayNotOpenAndHideOnLeaving()
    {
        Interface(WorldButtonsTypes.STONE_TNT, WorldButtonsTypes.ROLL, WorldButtonsTypes.SHOP);
        Create<RollController>();
        Singleton<InventoryItemsController>.Instance.ball = Create<BallAsGood>();

        // A rolling zone stays shut until the player has had a ball, and the awesome zone always.
        Zone<RollTrigger>(WorldButtonsTypes.ROLL).OnTriggerEnter2D(player);
        Zone<AwesomeWorldButtonTrigger>(WorldButtonsTypes.SHOP).OnTriggerEnter2D(player);
        Assert.False(button.gameObject.activeSelf);

        // The stone's button sits at the stone shifted by buttonPosition, once.
        GameObject stone = new GameObject("stone");
        stone.transform.position = new Vector3(5, -3, 0);
        stone.AddComponent<DropStoneBehaviour>().IsUnDestroy = true;
        StoneTNTTrigger stoneZone = stone.AddComponent<StoneTNTTrigger>();
        stoneZone.type = WorldButtonsTypes.STONE_TNT;
        stoneZone.button = button;
        stoneZone.buttonPosition = new Vector3(0, 1.5f, 0);
        // (5, -3, 0) plus buttonPosition (0, 1.5, 0) gives the (5, -1.5, 0) checked below.
        stoneZone.OnTriggerEnter2D(player);
        Assert.True(button.gameObject.activeSelf);
        Assert.Equal(new Vector3(5, -1.5f, 0), button.transform.position);

        // Leaving plays the hide run, whose end (the clip's event) disables the button.
        stoneZone.OnTriggerExit2D(player);
        Assert.True(Hiding);
        // Called by hand because no clip plays here; it is the step that disables the button.
        button.OnEndTrigger();
        Assert.False(button.gameObject.activeSelf);
    }

    [Fact]
    public void TheTunnelButtonOpensThePaidTunnelThenTakesThePlayerThrough()
    {
        Interface(WorldButtonsTypes.TUNNEL);
        Create<CrystalController>();
        // A price of 30 against the 20 crystals added below, so the first click cannot pay.
        Create<TunnelsController>().tunnelOpenPrice = 30;
        GameObject tunnelObject = new GameObject("tunnel");
        TunnelBehaviour tunnel = tunnelObject.AddComponent<TunnelBehaviour>();
        tunnel.exit = new GameObject("exit").transform;
        tunnel.exit.position = new Vector3(12, -8, 0);
        TunnelButtonTrigger zone = tunnelObject.AddComponent<TunnelButtonTrigger>();
        zone.type = WorldButtonsTypes.TUNNEL;
        zone.button = button;
        Singleton<CrystalController>.Instance.AddCrystals(20);
        // One frame for the tunnel's components to start before the zone is entered.
        Frames(1);

        // Short of the price: the click only hides the button, and nothing is paid.
        zone.OnTriggerEnter2D(player);
        Assert.Equal("UI.WorldButtons.Open", button.text.localizedKey);
        // The price text carries a leading space before the number.
        Assert.Equal(" 30", button.priceText.text);
        button.OnClick();
        Assert.False(tunnel.isOpen);
        Assert.True(Hiding);
        Assert.Equal(20, Crystals());

        // With the price: the tunnel opens and the button, still shown, now leads in.
        Singleton<CrystalController>.Instance.AddCrystals(20);
        // Entered again because the refused click began hiding the button.
        zone.OnTriggerEnter2D(player);
        button.OnClick();
        Assert.True(tunnel.isOpen);
        Assert.Equal(10, Crystals());
        Assert.False(Hiding);
        Assert.Equal("UI.WorldButtons.GoIn", button.text.localizedKey);
        Assert.False(button.priceText.gameObject.activeSelf);

        // The second click, on the now open tunnel, moves the player to the exit at (12, -8, 0)
        // and hides the button.
        button.OnClick();
        Assert.Equal(tunnel.exit.position, player.transform.position);
        Assert.True(Hiding);
    }

    [Fact]
    public void AZoneOnAGateOrAChestHandsItToItsButton()
    {
        Interface(WorldButtonsTypes.GATE, WorldButtonsTypes.UNDERGROUND_CHEST);
        DiggyDog.Gates.GateBehaviour gate = Create<DiggyDog.Gates.GateBehaviour>();
        gate.closedPart = new GameObject("bars");
        // The zone sits on the gate's own object; the chest below is set up the same way.
        WorldButtonTrigger gateZone = gate.gameObject.AddComponent<WorldButtonTrigger>();
        gateZone.type = WorldButtonsTypes.GATE;
        gateZone.button = button;
        gateZone.OnTriggerEnter2D(player);
        button.OnClick();
        Assert.False(gate.closedPart.activeSelf);

        ChestBehaviour chest = Create<ChestBehaviour>();
        // An empty item array, so opening the chest drops nothing.
        chest.items = new ItemBehaviour[0];
        WorldButtonTrigger chestZone = chest.gameObject.AddComponent<WorldButtonTrigger>();
        chestZone.type = WorldButtonsTypes.UNDERGROUND_CHEST;
        chestZone.button = button;
        chestZone.OnTriggerEnter2D(player);
        button.OnClick();
        // Unity's overloaded equality makes a destroyed object compare equal to null, which a
        // plain reference check would not see.
        Assert.True(chest == null);
    }

    [Fact]
    public void ReturnFromTheSecondLocationGoesToTheFirstOnANewSave()
    {
        // Created before Interface and given three frames, so its own start-up is over before the
        // level is set to 2 by hand.
        Create<LevelController>();
        Interface(WorldButtonsTypes.RETURN_TO_PREVIOUS_LOCATION);
        Frames(3);
        LevelController.currentLevel = 2;
        Zone<WorldButtonTrigger>(WorldButtonsTypes.RETURN_TO_PREVIOUS_LOCATION).OnTriggerEnter2D(player);

        button.OnClick();
        // Two frames for the return to run; the level must then read 1 both in the static and in
        // PlayerPrefs.
        Frames(2);
        Assert.Equal(1, LevelController.currentLevel);
        Assert.Equal(1, PlayerPrefs.GetInt("LevelController_level"));
    }

    static int Crystals()
    {
        // Reads a DBController parameter; the tunnel test compares it with the crystals added and
        // paid.
        return Singleton<DBController>.Instance.GetParamData(100, 0).IntValue;
    }
}
