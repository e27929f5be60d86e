/*
 * Builds the pyramid and portal-window pieces from plain GameObjects, writing private serialized
 * fields by reflection, and checks two flows. In the first, moving the pyramid arm lights a
 * crystal and moves a quest marker, and that state comes back from the save after a simulated
 * restart. In the second, the portal window colours only the part that was already set, even
 * though showing it takes another part out of the bag. Setup's static helpers create the
 * interface, light, touch and dog objects that both flows expect. Pyramid rebuilds the pyramid
 * with fresh inactive crystals on every call. Order matters: the database runs one frame before
 * OnLoad is raised, and the restart pauses, quits and resets before anything is rebuilt.
 */
using System.Collections.Generic;
using System.Reflection;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>What the scene would hold: serialized fields, the controllers windows use, the dog.</summary>
internal static class Setup
{
    /// <summary>
    /// Looks up a non-public instance field by name only. GetField returns null for a misspelt or
    /// public field, so the chained SetValue then throws NullReferenceException instead of silently
    /// skipping.
    /// </summary>
    public static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    /// <summary>Gives each named serialized field a new UI object of the field's type.</summary>
    public static void Fill(object target, params string[] fields)
    {
        foreach (string field in fields)
        {
            // The field's declared type decides what kind of object is stored into it.
            System.Type type = target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).FieldType;
            GameObject go = new GameObject(field, typeof(RectTransform));
            // A GameObject field gets the object itself. A Transform-typed field gets its
            // transform, which is a RectTransform because of the line above. Any other type is
            // taken to be a component and gets one added. The object is named after the field, so
            // each filled field has its own object.
            Set(target, field, type == typeof(GameObject) ? go : typeof(Transform).IsAssignableFrom(type) ? go.transform : (object)go.AddComponent(type));
        }
    }

    /// <summary>
    /// The RectTransform is there so that UI components such as Image sit on the kind of transform
    /// that UI layout uses.
    /// </summary>
    public static T Ui<T>(string name) where T : Component
    {
        return new GameObject(name, typeof(RectTransform)).AddComponent<T>();
    }

    /// <summary>
    /// All interface-level controllers share one object. The light's mainShadow points to a new
    /// object, because the first test asserts that this shadow is active after the arm move.
    /// </summary>
    public static void Interface()
    {
        new GameObject("Interface", typeof(InterfaceController), typeof(SoundsController), typeof(SleepController), typeof(AutoEatController), typeof(MultipleTrigger));
        // Added disabled, so Unity calls none of its per-frame methods during the frames the tests
        // run.
        new GameObject("AutoSleep").AddComponent<VegetableAutoSleepController>().enabled = false;
        new GameObject("Light").AddComponent<LightController>().mainShadow = new GameObject("Shadow");
    }

    /// <summary>
    /// Writing dogAnimator.skeleton needs dogAnimator to be non-null as soon as DogBehaviour is
    /// added. The touch object with its circle is created here so the dog has one beside it.
    /// </summary>
    public static DogBehaviour Dog()
    {
        DogBehaviour dog = new GameObject("Dog").AddComponent<DogBehaviour>();
        dog.dogAnimator.skeleton = dog.gameObject.AddComponent<SkeletonAnimation>();
        new GameObject("Touch").AddComponent<TouchBehaviour>().circle = new GameObject("Circle");
        return dog;
    }
}

public class PortalPartsTests : GameTest
{
    /// <summary>
    /// Both fields are reassigned by every Pyramid call, so after the restart they point at the new
    /// pyramid's objects and not the destroyed ones.
    /// </summary>
    SpriteRenderer[] crystals;
    Transform quest31;

    /// <summary>
    /// The five crystals start inactive, so any crystal found active afterwards was turned on by
    /// the pyramid or by restored data.
    /// </summary>
    PyramidController Pyramid()
    {
        PyramidController pyramid = Create<PyramidController>();
        crystals = new SpriteRenderer[5];
        for (int i = 0; i < 5; i++)
        {
            crystals[i] = new GameObject("Crystal" + i).AddComponent<SpriteRenderer>();
            crystals[i].gameObject.SetActive(false);
        }
        Setup.Set(pyramid, "_crystals", crystals);
        // The assignment inside the argument keeps the marker's transform in quest31 for the
        // position asserts.
        Setup.Set(pyramid, "_quest31", quest31 = new GameObject("Quest31").transform);
        Setup.Fill(pyramid, "_quest32");
        return pyramid;
    }

    /// <summary>
    /// The single frame lets the database controller finish starting before other controllers read
    /// from it.
    /// </summary>
    void StartDB()
    {
        Create<DBController>();
        Frames(1);
    }

    [Fact]
    public void MoveArmAnimatesThePartAndTheSavedPartComesBackAfterARestart()
    {
        LevelController.currentLevel = LevelController.currentMainLevel = 2;
        StartDB();
        PyramidController pyramid = Pyramid();
        // OnLoad is raised only after the pyramid exists. The restart half relies on the pyramid
        // taking its state from the save at this point.
        ApplicationEvents.OnLoad.Call();
        Setup.Interface();
        Setup.Dog();
        GameObject camera = new GameObject("Camera");
        // The scaler gets its camera and follow component; the test later expects follow to be
        // enabled once the arm has moved.
        TutorialSceneCameraScaler scaler = camera.AddComponent<TutorialSceneCameraScaler>();
        scaler.camera = camera.AddComponent<Camera>();
        scaler.follow = camera.AddComponent<FollowBehaviour>();
        // An inactive portal-cloud place is registered with the top-object registrator so the arm
        // move has one to work with.
        TopObjectPlace cloud = Create<TopObjectPlace>();
        cloud.type = TopObjectTypes.PORTAL_CLOUD;
        cloud.gameObject.SetActive(false);
        Create<TopObjectRegistrator>().places.Add(cloud);

        // MoveArm(3) followed by 110 frames lets the move play out. The asserts then expect
        // crystal index 2 shown at full alpha, crystal 0 still hidden, and the quest marker at a
        // fixed local position.
        pyramid.MoveArm(3);
        Frames(110);
        Assert.True(crystals[2].gameObject.activeSelf && crystals[2].color.a == 1f);
        Assert.False(crystals[0].gameObject.activeSelf);
        Assert.Equal(new Vector3(0.369f, -2.186f, 0f), quest31.localPosition);
        Assert.True(scaler.follow.enabled && Singleton<LightController>.Instance.mainShadow.activeSelf);

        // The pause message is how the scene saves before Quit. Reset clears every object, and
        // persistentDataPath is set back to DataPath so the new database opens the same files.
        pyramid.gameObject.SendMessage("OnApplicationPause", true);
        Application.Quit();
        Engine.Reset();
        Application.persistentDataPath = DataPath;
        StartDB();
        // The new crystals and marker start inactive and at default positions, so the three
        // asserts below can only pass through state restored from the save.
        pyramid = Pyramid();
        ApplicationEvents.OnLoad.Call();
        Frames(1);
        Assert.True(crystals[2].gameObject.activeSelf);
        Assert.False(crystals[0].gameObject.activeSelf);
        Assert.Equal(new Vector3(0.369f, -2.186f, 0f), quest31.localPosition);
    }

    [Fact]
    public void ThePortalWindowShowsAPartCollectedOnlyOnceItIsSetAndNoLongerInTheBag()
    {
        LevelController.currentLevel = LevelController.currentMainLevel = 2;
        // A fresh LocationData holds three inactive part prefabs. Each gets a distinct GUID string
        // formed by appending its number, plus the SpriteRenderer the item uses.
        LevelController.currentLevelData = new LocationData();
        for (int i = 1; i <= 3; i++)
        {
            ItemBehaviour part = new GameObject("Part" + i).AddComponent<ItemBehaviour>();
            part.gameObject.SetActive(false);
            part.gameObject.AddComponent<GuidForObject>().ItemGUIDString = "00000000-0000-0000-0000-00000000000" + i;
            part.SpriteRenderer = part.gameObject.AddComponent<SpriteRenderer>();
            LevelController.currentLevelData.partsPrefabs.Add(part);
        }
        // p1 and p2 are the strings given to parts 1 and 2 above.
        string p1 = "00000000-0000-0000-0000-000000000001", p2 = "00000000-0000-0000-0000-000000000002";
        BagController bag = Create<BagController>();
        bag.Upgrader = Create<UpgradeBehaviour>();
        bag.Upgrader.ValuePerUpgrade = new[] { 5 };
        bag.Upgrader.Slider = Create<Slider>();
        StartDB();
        // A parameter record holding p1 is saved before the portal controller is created. The
        // expected white first slot shows that the test treats this record as part 1 already set
        // in the portal.
        Singleton<DBController>.Instance.AddObject(new DBParametrData(4800, 2) { StringValue = p1 });
        Create<PortalController>();
        ApplicationEvents.OnLoad.Call();
        Create<CollectionController>();
        Create<TrialGameManager>();
        Setup.Interface();
        Setup.Dog();
        // p2 is put into the bag only after everything has started, so part 2 is collected but not
        // yet set.
        bag.AddItem(p2);

        GameObject go = new GameObject("PortalWindow");
        // The object stays inactive while the window is added and its fields are written, so Awake
        // does not run before the fields exist.
        go.SetActive(false);
        TutorialSceneMapScreen window = go.AddComponent<TutorialSceneMapScreen>();
        Image[] slots = { Setup.Ui<Image>("Slot1"), Setup.Ui<Image>("Slot2"), Setup.Ui<Image>("Slot3") };
        window.bg = Setup.Ui<Image>("Bg");
        Setup.Set(window, "_partsPortal", slots);
        Setup.Fill(window, "_circleContainer", "_scaler", "_firstContainer", "_secondContainer", "_closeButton", "_secondClickButton");
        bool closed = false;

        // The portal trigger runs before Init and Show. The callback passed to Init only records
        // that the window reported closing.
        Singleton<PortalController>.Instance.OnTrigger();
        window.Init(TutorialSceneTypes.GIVE_PART_PORTAL, () => closed = true);
        window.Show();
        // Only slot 1 is expected white. Slot 2 stays gray even though the next assert shows p2
        // has already left the bag, and the window is expected to be the one open window.
        Assert.Equal(new[] { Color.white, Color.gray, Color.gray }, new[] { slots[0].color, slots[1].color, slots[2].color });
        Assert.DoesNotContain(p2, bag.Items);
        Assert.Same(go, InterfaceController.instance.GetAnyWindowOpen());

        // Sixty frames later the window is expected to have closed itself, called the callback,
        // deactivated, and left no window open.
        Frames(60);
        Assert.True(closed);
        Assert.False(go.activeSelf);
        Assert.False(InterfaceController.instance.IsAnyWindowsOpened());
    }
}
