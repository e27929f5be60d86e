/*
 * Builds a working game screen for tests. OpenScreen creates the database, interface, sound,
 * sleep, death, eating, money, collection and map controllers, the dog, and the five skill
 * controllers, each with its own upgrade row. It then adds a hidden TNT object as the only usable
 * item and creates the inventory with the given bag slots blocked, before one frame runs.
 * Subclasses call OpenScreen first and then read the db, dog, inventory and tnt fields it fills.
 * Inactive, Child and Set help them add hidden objects, child components and private serialized
 * fields.
 */
using System.Collections.Generic;
using System.Reflection;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The game screen's root objects that the bag, chest, skill and trash tests reach (database,
/// interface, sounds, dog, skills, money, inventory), with the database ready.
/// </summary>
public abstract class GameScreenTest : GameTest
{
    /// <summary>
    /// Only OpenScreen sets these four fields, so a test must call it before reading them; tnt is
    /// the hidden object whose TNTBehaviour tests put into the bag.
    /// </summary>
    protected DBController db;
    protected DogBehaviour dog;
    protected InventoryItemsController inventory;
    protected GameObject tnt;

    /// <summary>Nothing the engine ran may have logged an exception or an error.</summary>
    public override void Dispose()
    {
        // The errors are gathered before the base teardown and asserted only after it, so the
        // teardown still runs when the assertion fails.
        List<string> errors = Logs.FindAll(l => l.StartsWith("Exception") || l.StartsWith("Error"));
        base.Dispose();
        Assert.Empty(errors);
    }

    /// <summary>
    /// With no arguments blockedBagSlots is an empty array and every bag slot starts open.
    /// </summary>
    protected void OpenScreen(params int[] blockedBagSlots)
    {
        db = Create<DBController>();
        InterfaceController ui = Create<InterfaceController>();
        // The interface gets a canvas and a 1080 by 1920 rect, taller than it is wide.
        ui.mainUiCanvas = ui.gameObject.AddComponent<Canvas>();
        ui.gameObject.AddComponent<RectTransform>().sizeDelta = new Vector2(1080, 1920);
        ui.downPanel = new GameObject("downPanel");
        Create<SoundsController>();
        Create<SleepController>();
        Create<DeathContoller>();
        Create<AutoEatController>();
        Create<VegetableAutoSleepController>();
        Create<MoneyController>();
        Create<CollectionController>();
        Create<Map>();
        // The map size is static, so every test that opens the screen sets it again here.
        MapController.MAP_WIDTH = 12;
        MapController.MAP_HEIGTH = 20;
        dog = Create<DogBehaviour>();
        dog.gameObject.AddComponent<PlayerController>();
        // The dog animator drives a Spine SkeletonAnimation that sits on the dog object itself.
        dog.dogAnimator.skeleton = dog.gameObject.AddComponent<SkeletonAnimation>();
        Create<TouchBehaviour>().circle = new GameObject("circle");
        Create<PausePanel>().pauseGO = Inactive("pause");
        // Each skill controller gets a fresh row from NewUpgrader, so the five rows share no
        // state.
        Create<FoodController>().Upgrader = NewUpgrader();
        Create<ScareController>().Upgrader = NewUpgrader();
        Create<BagController>().Upgrader = NewUpgrader();
        Create<HealthController>().Upgrader = NewUpgrader();
        Create<LightController>().Upgrader = NewUpgrader();
        tnt = Inactive("TNT");
        tnt.AddComponent<GuidForObject>().ItemGUIDString = "0e6f3b1c-8a43-4c55-9d1e-3c5f0d2a7b11";
        tnt.AddComponent<TNTBehaviour>();
        // TNT is the only usable item on this screen.
        Create<UseableItemController>().items = new[] { tnt };
        inventory = Create<InventoryItemsController>();
        // The blocked slots are set before Frames(1), so they are already in place when that first
        // frame runs.
        inventory.blockedBagSlots = blockedBagSlots;
        Frames(1);
    }

    /// <summary>A skill row: costs 0, 10, 20, 100, 200 coins for levels 0 to 4.</summary>
    protected static UpgradeBehaviour NewUpgrader()
    {
        UpgradeBehaviour up = new GameObject("Upgrade").AddComponent<UpgradeBehaviour>();
        up.Slider = up.gameObject.AddComponent<Slider>();
        up.CostText = up.gameObject.AddComponent<Text>();
        up.buyButton = new GameObject("buy");
        // Both arrays hold one entry per level, so level 2 costs 20 coins and gives a value of 7.
        up.CostPerUpgrade = new[] { 0, 10, 20, 100, 200 };
        up.ValuePerUpgrade = new[] { 5, 6, 7, 8, 9 };
        return up;
    }

    /// <summary>
    /// The object is deactivated before any component is added, so Awake of components added later
    /// waits until something activates it; with no parent it stays at the scene root.
    /// </summary>
    protected static GameObject Inactive(string name, GameObject parent = null)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        if (parent != null)
            go.transform.SetParent(parent.transform);
        return go;
    }

    protected static T Child<T>(GameObject parent) where T : Component
    {
        // The child is named after the component type, so Child<Image> makes a child named Image.
        GameObject go = new GameObject(typeof(T).Name);
        go.transform.SetParent(parent.transform);
        return go.AddComponent<T>();
    }

    /// <summary>Sets a serialized private field, as the scene would.</summary>
    protected static void Set(object target, string field, object value)
    {
        // GetField returns null when the runtime type declares no such private instance field, and
        // the call then throws; private fields declared only on a base type are not found this
        // way.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
