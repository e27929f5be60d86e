// The start: does the engine's part of running the game. It sets the data folder, opens the game's
// scene "Main" with the root objects that scene holds, and runs frames for the given game time
// (default 5 s), then quits. The game's own code does the rest; its log is printed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    const float FRAME = 1f / 30f;
    /// <summary>The layer of what the dog cannot dig through (the stones).</summary>
    const int MAP_LAYER = 8;

    /// <summary>The first of the objects kept across scenes, while they are there.</summary>
    static GameObject _kept;

    public static int Main(string[] args)
    {
        float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 5f;
        Application.persistentDataPath = args.Length > 1 ? args[1] : Path.Combine(Environment.CurrentDirectory, "data");

        OpenMain();
        for (float time = 0f; time < seconds && !Engine.QuitRequested; time += FRAME)
            Engine.Frame(FRAME);
        Application.Quit();
        Console.WriteLine("Ran " + Time.frameCount + " frames, " + Time.time.ToString("F1", CultureInfo.InvariantCulture) + " s of game time.");
        return 0;
    }

    /// <summary>Opens the scene "Main"; each load of it creates its root objects again.</summary>
    public static void OpenMain()
    {
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            if (scene.name == "Main")
                BuildMain();
        };
        SceneManager.LoadScene("Main");
    }

    /// <summary>The root objects that the scene "Main" holds.</summary>
    static void BuildMain()
    {
        new GameObject("MemoryController", typeof(MemoryController));
        // The interface: the hub with its canvas, down panel, hint text and bow cloud, the sounds,
        // the back key, the pause panel and its button, and the touch area that drives the dog.
        InterfaceController ui = new GameObject("InterfaceController", typeof(InterfaceController)).GetComponent<InterfaceController>();
        ui.mainUiCanvas = ui.gameObject.AddComponent<Canvas>();
        ui.gameObject.AddComponent<RectTransform>().sizeDelta = new Vector2(1080, 1920);
        ui.downPanel = new GameObject("DownPanel");
        ui.bowCloud = Hidden("BowCloud");
        ui.tutorialText = Hidden("HintText").AddComponent<TutorialText>();
        ui.tutorialText.animator = ui.tutorialText.gameObject.AddComponent<Animator>();
        ui.tutorialText.text = ui.tutorialText.gameObject.AddComponent<Text>();
        ui.tutorialText.localizedText = ui.tutorialText.gameObject.AddComponent<SmartLocalization.Editor.LocalizedText>();
        // The world buttons' settings: blank icons, texts that are keys of the language file.
        Sprite blank = Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero, 100f);
        ui.worldButtonSettings = new[] {
            new WorldButtonSettings { type = WorldButtonsTypes.SELL, text = "UI.WorldButtons.Sell", icon = blank },
            new WorldButtonSettings { type = WorldButtonsTypes.PORTAL_SETPART, text = "UI.WorldButtons.SetPart", icon = blank },
            new WorldButtonSettings { type = WorldButtonsTypes.STONE_TNT, text = "TutorialScene.Text.4", icon = blank } };
        // The award screen (an icon and a count), hidden until an award shows it.
        ui.awardScreen = Hidden("RollAwardScreen").AddComponent<RollAwardScreen>();
        Fill(ui.awardScreen, "icon", "countText");
        new GameObject("SoundsController", typeof(SoundsController));
        new GameObject("BackButton", typeof(BackButtonBehaviour));
        PausePanel pause = new GameObject("PausePanel", typeof(Animation), typeof(PausePanel)).GetComponent<PausePanel>();
        pause.anim = pause.GetComponent<Animation>();
        pause.pauseGO = new GameObject("Pause");
        pause.pauseGO.SetActive(false);
        // The pause button and the play button it turns into (and back).
        pause.pauseButton = PauseButton("PauseButton", pause);
        pause.pauseButton.secondButton = PauseButton("PlayButton", pause);
        pause.pauseButton.secondButton.secondButton = pause.pauseButton;
        pause.pauseButton.secondButton.gameObject.SetActive(false);
        new GameObject("Touch", typeof(TouchBehaviour), typeof(TouchInputHandler)).GetComponent<TouchBehaviour>().circle = new GameObject("Circle");
        new GameObject("DBController", typeof(DBController));
        // Kept across scenes, so made on the first load only: the store with its products (the full
        // game, the first day's offer), billing, rewarded ads, the full-game and dog trials, the dog
        // list of the main menu, and the Facebook helper.
        if (_kept == null)
        {
            _kept = new GameObject("Purchaser", typeof(BillingController), typeof(InGameAdController), typeof(TrialGameManager));
            FullGameTrialBehaviour fullGame = _kept.AddComponent<FullGameTrialBehaviour>();
            fullGame.storeID = "full_game";
            CrystalsAsGoods offer = (CrystalsAsGoods)Prefab<CrystalsAsGoods>("SpecialOffer", "5b1e0c57-4f0e-4a6e-9c37-2a9f7d1e8b04");
            offer.storeID = "special_offer";
            offer.money = 1000;
            offer.IsConsumable = true;
            offer.buyAbleParams = new BuyAbleItem { price = 1, currency = "USD" };
            offer.transform.SetParent(_kept.transform);
            _kept.AddComponent<Purchaser>().items = new AbstractItem[] { fullGame, offer };
            Set(_kept.GetComponent<TrialGameManager>(), "_fullGameTrialBehaviour", fullGame);
            GameObject dogs = new GameObject("DogsController", typeof(DogsController), typeof(DogsChoiser), typeof(TrialDogManager));
            // The main menu's crystal shop, waiting hidden, with the first day's offer and its award window.
            GameObject menu = new GameObject("DonatPopupMainMenu", typeof(RectTransform));
            menu.SetActive(false);
            menu.transform.SetParent(dogs.transform);
            DonatPopupMainMenu menuShop = menu.AddComponent<DonatPopupMainMenu>();
            Fill(menuShop, "_popupImage", "_popupImageUiScale", "_closeButton", "_content");
            DonatWindowElement offerRow = Prefab<DonatWindowElement>(menuShop.gameObject, "OfferRow");
            offerRow.item = offer;
            Fill(offerRow, "lbl_price", "_actionTimer", "animator");
            Set(menuShop, "_donatWindowElement", new[] { offerRow });
            Set(menuShop, "_actionBuyableItem", offer);
            AwardMainMenuWindow menuAward = Prefab<AwardMainMenuWindow>(dogs, "AwardMainMenuWindow");
            menuAward.gameObject.SetActive(false);
            Fill(menuAward, "_iconAward", "_countAward", "_sphereRectTransform", "_spotsRectTransform");
            Set(menuShop, "_awardMainMenuWindow", menuAward);
            dogs.GetComponent<DogsChoiser>().DonatPopupMainMenuScript = menuShop;
            new GameObject("FBController", typeof(FBController));
        }
        // The full-game trial's window (it hides itself until the trial asks for it) and the portal
        // the dog sets the location's parts into.
        TrialGameWindow trialWindow = new GameObject("TrialGameWindow", typeof(RectTransform)).AddComponent<TrialGameWindow>();
        Fill(trialWindow, "_content", "_buyText", "_lightImage", "_restoreButton", "_videoButton");
        Set(trialWindow, "_freeText", Prefab<Text>(Prefab<RectTransform>(trialWindow.gameObject, "Free").gameObject, "FreeText"));
        Set(trialWindow, "_timerText", Prefab<Text>(Prefab<RectTransform>(trialWindow.gameObject, "Timer").gameObject, "TimerText"));
        PortalController portal = new GameObject("PortalController").AddComponent<PortalController>();
        portal.portalEffect = Hidden("PortalEffect");
        portal.fullPortal = Hidden("FullPortal");
        // The map: its grid, its builder with the spawners, and the boundary walls. Prefabs sit under
        // an inactive holder, as assets do; their art is blank.
        GameObject prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        new GameObject("Map", typeof(Map));
        GameObject mapController = new GameObject("MapController", typeof(MapController), typeof(ItemsController), typeof(StonesController), typeof(BoxesAndChestsController), typeof(EnemiesController), typeof(DoorsController));
        // A stone's collider is its zone's too: beside one that only TNT breaks, its button blows it up.
        DropStoneBehaviour stone = mapController.GetComponent<StonesController>().stonePrefab = Prefab<DropStoneBehaviour>(prefabs, "Stone");
        Zone<StoneTNTTrigger>(stone.gameObject, WorldButtonsTypes.STONE_TNT);
        stone.gameObject.layer = MAP_LAYER;
        mapController.GetComponent<BoxesAndChestsController>().boxPrefabs = new[] { Prefab<BoxBehaviour>(prefabs, "Box") };
        mapController.GetComponent<BoxesAndChestsController>().keyPrefabs = new KeyBehaviour[0];
        mapController.GetComponent<DoorsController>().DoorKeysPrefabs = new DoorKeyBehaviour[0];
        // The ball the man throws in the first dialog.
        ItemBehaviour ball = Prefab<ItemBehaviour>(prefabs, "ThrownBall");
        ball.gameObject.AddComponent<GuidForObject>().ItemGUIDString = "af235241-b237-455f-a35f-6913a614318b";
        ball.gameObject.AddComponent<Rigidbody2D>();
        mapController.GetComponent<ItemsController>().itemsPrefabs = new List<ItemBehaviour> { ball };
        AdminWallController walls = new GameObject("AdminWalls").AddComponent<AdminWallController>();
        walls.LeftWall = Prefab<SpriteRenderer>(prefabs, "LeftWall").gameObject;
        walls.RightWall = Prefab<SpriteRenderer>(prefabs, "RightWall").gameObject;
        walls.downWall = Prefab<SpriteRenderer>(prefabs, "DownWall").gameObject;
        // The background and its top objects: the shop's place, with its blank prefab (location 1 has its own)
        // and the zone of its SELL button.
        BackgroundController background = new GameObject("BackgroundController", typeof(BackgroundController), typeof(TopObjectRegistrator)).GetComponent<BackgroundController>();
        background.objectsPrefabs = new List<BgObjectEntry> { new BgObjectEntry { type = TopObjectTypes.SHOP, go = Shop(prefabs, "Shop") } };
        TopObjectPlace shopPlace = Prefab<TopObjectPlace>(background.gameObject, "ShopPlace");
        shopPlace.type = TopObjectTypes.SHOP;
        shopPlace.transform.position = new Vector3(3, 1, 0);
        background.GetComponent<TopObjectRegistrator>().places.Add(shopPlace);
        new GameObject("PyramidController", typeof(PyramidController));
        MiniMapManager miniMap = new GameObject("MiniMap").AddComponent<MiniMapManager>();
        Set(miniMap, "_canvasGroup", miniMap.gameObject.AddComponent<CanvasGroup>());
        Fill(miniMap, "_miniMapPanelGO", "_fogImage", "_levelImage", "_fogWindowImage", "_levelWindowImage", "_content", "_contentWindow");
        // A tap on the corner map opens its window, which shares the corner panel.
        MiniMapWindow miniMapWindow = Hidden("MiniMapWindow").AddComponent<MiniMapWindow>();
        Fill(miniMapWindow, "_content", "_contentWindow", "_contentMaskWindow", "_backgroundWindow", "_closeButton", "_playerIconWindow",
            "_itemsContainer", "_decorContainer", "_itemsPanel", "_itemsWindow", "_tutorialArrow");
        Set(miniMapWindow, "_miniMapPanelGO", miniMap.GetMinimapPanelGO());
        Set(miniMapWindow, "_canvasGroup", miniMap.GetComponent<CanvasGroup>());
        Set(miniMap, "_miniMapWindow", miniMapWindow);
        miniMap.GetMinimapPanelGO().AddComponent<Button>().onClick.AddListener(miniMap.OpenMiniMapWindow);

        new GameObject("LevelController").AddComponent<LevelController>().locations = new[] {
            Location(prefabs, 0, AssetLoadingManager.Assets.LOCATION0), Location(prefabs, 1, AssetLoadingManager.Assets.LOCATION1) };
        // Pushes (scheduled on a pause, cancelled on resume; the texts are keys of the language file,
        // the days placeholders).
        PushNotifyController push = new GameObject("PushNotifyController", typeof(PushNotifyController)).GetComponent<PushNotifyController>();
        push.daysForNotify = new[] { 1, 3, 7 };
        push.textForComebackNotifies = push.newDayPushes = push.newEveningPushes = new[] { "Push.14" };
        // The dog's skills (rows of the hidden upgrade window, which the down panel's button opens by
        // its name) load their levels, the inventory its bag and chest, once the database is ready.
        GameObject upgradeWindow = new GameObject("UpgradeWindow");
        upgradeWindow.SetActive(false);
        upgradeWindow.AddComponent<UpgradeWindow>();
        WindowOpener upgradeButton = Prefab<WindowOpener>(ui.downPanel, "UpgradeButton");
        upgradeButton.window = "UpgradeWindow";
        upgradeButton.gameObject.AddComponent<Button>().onClick.AddListener(upgradeButton.Open);
        // The dog (the player), its energy, and the eating and idle-sleep helpers.
        GameObject dog = new GameObject("Dog", typeof(Spine.Unity.SkeletonAnimation), typeof(PlayerController), typeof(DogBehaviour));
        dog.GetComponent<DogBehaviour>().dogAnimator.skeleton = dog.GetComponent<Spine.Unity.SkeletonAnimation>();
        dog.GetComponent<DogBehaviour>().mapLayerMask = 1 << MAP_LAYER;
        // Its body: the engine tells the zones it overlaps. Wider than a cell, so a dog stopped against
        // a stone is in that stone's zone.
        dog.AddComponent<Rigidbody2D>();
        dog.AddComponent<BoxCollider2D>().size = new Vector2(1.4f, 1.4f);
        dog.AddComponent<Healthable>();
        new GameObject("EnergyController", typeof(EnergyController), typeof(AutoEatController), typeof(VegetableAutoSleepController));
        new GameObject("SleepController", typeof(SleepController));
        new GameObject("DeathContoller", typeof(DeathContoller)).GetComponent<DeathContoller>().respawnPoint = new GameObject("RespawnPoint").transform;
        new GameObject("MoneyController", typeof(MoneyController));
        new GameObject("CrystalController", typeof(CrystalController));
        new GameObject("FoodController", typeof(FoodController)).GetComponent<FoodController>().Upgrader = Upgrader(upgradeWindow);
        // Fear stops the dog digging down part-way at level 0; each level lets it deeper, the last to the bottom row.
        UpgradeBehaviour fear = new GameObject("ScareController", typeof(ScareController)).GetComponent<ScareController>().Upgrader = Upgrader(upgradeWindow);
        fear.ValuePerUpgrade = new[] { 12, 14, 16, 18, 20 };
        BagController bag = new GameObject("BagController", typeof(BagController)).GetComponent<BagController>();
        bag.Upgrader = Upgrader(upgradeWindow);
        bag.itemPrice = 10;
        new GameObject("CollectionController", typeof(CollectionController));
        new GameObject("HealthController", typeof(HealthController)).GetComponent<HealthController>().Upgrader = Upgrader(upgradeWindow);
        new GameObject("LightController", typeof(LightController)).GetComponent<LightController>().Upgrader = Upgrader(upgradeWindow);
        AbstractItem[] prizes = { Prefab<CrystalsAsGoods>("Crystal", "5b1e0c57-4f0e-4a6e-9c37-2a9f7d1e8b01"),
            Prefab<GoldAsGoods>("Gold", "5b1e0c57-4f0e-4a6e-9c37-2a9f7d1e8b02"), Prefab<BallAsGood>("Ball", "5b1e0c57-4f0e-4a6e-9c37-2a9f7d1e8b03"),
            Prefab<TNTBehaviour>("TNT", "5b1e0c57-4f0e-4a6e-9c37-2a9f7d1e8b05") };
        ((TNTBehaviour)prizes[3]).level = 1;
        // A crystal or a gold item lying in the world is one crystal or one coin.
        ((CrystalsAsGoods)prizes[0]).money = ((CrystalsAsGoods)prizes[1]).money = 1;
        new GameObject("UseableItemController", typeof(UseableItemController)).GetComponent<UseableItemController>().items = prizes.Select(p => p.gameObject).ToArray();
        InventoryItemsController inventory = new GameObject("InventoryItemsController", typeof(InventoryItemsController)).GetComponent<InventoryItemsController>();
        inventory.crystalPrefab = prizes[0];
        inventory.goldPrefab = prizes[1];
        inventory.ball = prizes[2];
        inventory.buyableItems = new[] { prizes[3] };
        new GameObject("RollController", typeof(RollController));
        // The item panel: one slot a bag slot, enabled while the location loads; closed, it then waits inactive until a tap opens it.
        ItemPanelController panel = inventory.itemPanelController = new GameObject("ItemPanel").AddComponent<ItemPanelController>();
        panel.CircleLayoutGroup = panel.gameObject.AddComponent<CircleLayoutGroup>();
        panel.VerticalLayoutGroup = panel.gameObject.AddComponent<VerticalLayoutGroup>();
        panel.horizontalPosition = new GameObject("Column").transform;
        Set(panel, "_bagBackground", new GameObject("BagBackground", typeof(RectTransform)).transform);
        Set(panel, "_bagIcon", new GameObject("BagIcon", typeof(RectTransform)).transform);
        panel.elements = Enumerable.Range(0, inventory.bagSlotsCount).Select(i =>
        {
            InventoryElement element = new GameObject("Slot", typeof(Image)).AddComponent<InventoryElement>();
            element.transform.SetParent(panel.transform);
            element.slotNumber = i;
            element.icon = element.GetComponent<Image>();
            element.countText = new GameObject("Count").AddComponent<Text>();
            element.blockedObjects = new GameObject[0];
            return element;
        }).ToArray();
        // The achievements and grandma's location tasks load on OnLoad, the achievements first (a
        // saved task names one of their stages); each stage pays two crystals, dropped at grandma;
        // the task's stickers, its window and the award window wait hidden.
        AchievementsController achievements = new GameObject("AchievementsController", typeof(AchievementsController)).GetComponent<AchievementsController>();
        achievements.sticker = Hidden("AchievementSticker");
        achievements.achievements.Add(Achievement(7, "9a3f6c2e-1d4b-4e8a-b5c7-0f2d8e6a4c71", AchievementConditionTypes.LOOK_FOR_BIRD, prizes[0], 3, 10, 30));
        achievements.achievements.Add(Achievement(8, "9a3f6c2e-1d4b-4e8a-b5c7-0f2d8e6a4c72", AchievementConditionTypes.DOG_RUN, prizes[0], 100, 300));
        TaskLocationController tasks = new GameObject("TaskLocationController", typeof(TaskLocationController)).GetComponent<TaskLocationController>();
        tasks.StickerAvailable = Hidden("StickerAvailable");
        tasks.StickerinProgress = Hidden("StickerInProgress");
        tasks.StickerCompleted = Hidden("StickerCompleted");
        Set(tasks, "_stickerFailed", Hidden("StickerFailed"));
        UI.QuestInfoWindow taskWindow = Hidden("QuestInfoWindow").AddComponent<UI.QuestInfoWindow>();
        taskWindow.taskText = taskWindow.gameObject.AddComponent<Text>();
        taskWindow.breakButton = Prefab<RectTransform>(taskWindow.gameObject, "Break").gameObject;
        QuestAwardWindow award = achievements.windowAward = tasks.windowAward = Hidden("QuestAwardWindow").AddComponent<QuestAwardWindow>();
        award.animator = award.gameObject.AddComponent<Spine.Unity.SkeletonAnimation>();
        award.animator.AnimationName = "In";
        award.itemAwardGO = new[] { Prefab<RectTransform>(award.gameObject, "Slot").gameObject };
        award.itemAward = new[] { award.itemAwardGO[0].AddComponent<Image>() };
        award.itemAwardCount = new[] { Prefab<Text>(award.itemAwardGO[0], "Count") };
        award.itemAwardAspect = new[] { award.itemAwardGO[0].AddComponent<AspectRatioFitter>() };
        award.slotsToDisable = new string[0];
        award.particles = award.particlesAfterShow = new ParticleSystem[0];
        ItemBehaviour dropped = mapController.GetComponent<ItemsController>().useableItemPrefab = Prefab<ItemBehaviour>(prefabs, "UseableItem");
        dropped.SpriteRenderer = dropped.gameObject.AddComponent<SpriteRenderer>();
        GrandmaCharacterController grandma = new GameObject("Grandma", typeof(Spine.Unity.SkeletonAnimation), typeof(GrandmaCharacterController)).GetComponent<GrandmaCharacterController>();
        grandma.anim = grandma.GetComponent<Spine.Unity.SkeletonAnimation>();
        // The camera, which the background layers follow and the first dialog zooms in and out
        // (placeholder sizes; the dialog only switches its follow off and on, so that has no
        // target), and the man on the surface, a few cells from the dog.
        GameObject mainCamera = new GameObject("Main Camera", typeof(Camera), typeof(ParallaxCamera), typeof(FollowBehaviour));
        mainCamera.tag = "MainCamera";
        TutorialSceneCameraScaler zoom = mainCamera.AddComponent<TutorialSceneCameraScaler>();
        zoom.camera = mainCamera.GetComponent<Camera>();
        zoom.follow = mainCamera.GetComponent<FollowBehaviour>();
        zoom.zoomInState = 3f;
        zoom.zoomOutState = 5f;
        GameObject man = new GameObject("Man", typeof(Spine.Unity.SkeletonAnimation), typeof(OnGroundCharacterController), typeof(OnGroundRandomAnimator));
        man.GetComponent<OnGroundCharacterController>().anim = man.GetComponent<OnGroundRandomAnimator>().anim = man.GetComponent<Spine.Unity.SkeletonAnimation>();
        man.GetComponent<OnGroundRandomAnimator>().notloopAnim = new[] { "wave" };
        man.transform.position = new Vector3(3, 0, 0);

        // The scene tutorial of the first location, with the interface's screen arrow and the first
        // stage: the man's start dialog (its text a key of the language file, the cloud's place a
        // placeholder), the cloud hidden until then, the catcher a tap on which ends the cloud, and
        // the man throwing the ball from his place (his throw lets it go at 0.3 s).
        ui.screenArrow = new GameObject("ScreenArrow", typeof(Valdavio.IngameTutorialScreenArrow)).GetComponent<Valdavio.IngameTutorialScreenArrow>();
        ui.screenArrow.image = ui.screenArrow.gameObject.AddComponent<Image>();
        TutorialSceneController tutorial = new GameObject("TutorialSceneController", typeof(TutorialSceneController)).GetComponent<TutorialSceneController>();
        tutorial.stages = new[] { new TutorialSceneStage { type = TutorialController.TutorialType.FirstInGame, haveStartDialog = true,
            startTexts = "Tutorial.Message.14", DialogNPC = man.transform, cloudPosition = new Vector3(3, 2, 0), StartZoomAnimation = true, EndZoomAnimation = true } };
        tutorial.npcCloud = Hidden("NpcCloud").AddComponent<TutorialSceneCloud>();
        tutorial.npcCloud.animation = tutorial.npcCloud.gameObject.AddComponent<Animation>();
        tutorial.npcCloud.message = Prefab<Text>(tutorial.npcCloud.gameObject, "Message").gameObject.AddComponent<SmartLocalization.Editor.LocalizedText>();
        Hidden("CloudCatcher").AddComponent<TutorialSceneCloudDisabler>();
        tutorial.ballMan = man.AddComponent<ThrowableBallMan>();
        tutorial.ballMan.animation = man.GetComponent<Spine.Unity.SkeletonAnimation>();
        tutorial.ballMan.animation.skeleton.Data.Animations.Add(new Spine.Animation("Throw", 1f, new Spine.Event(0.3f, new Spine.EventData("Ball"))));
        tutorial.ballManPosition = man.transform;
        // The in-game lessons (none start on a save from version 2256 on) with the grandfather's
        // screen, the award screen and the TNT the STONE_TNT lesson's end gives, and the shop popup
        // (a page for each DonatType, its crystal sprite) and alert they check; the kennel with its
        // five stickers (wear shop, heal, upgrade, sleep, eat: the tutorial opens the first alone,
        // then the last), which carry a hint arrow until first tapped.
        DonatPopup shop = new GameObject("DonatPopup", typeof(DonatPopup)).GetComponent<DonatPopup>();
        shop.crystalSprite = blank;
        shop.pages = Enum.GetNames(typeof(DonatType)).Select(page => Prefab<RectTransform>(shop.gameObject, page).gameObject).ToArray();
        ui.UniversalAlertWindow = new GameObject("UniversalAlertWindow").AddComponent<UniversalAlertWindow>();
        Fill(ui.UniversalAlertWindow, "notGoldContent", "notInternetContent", "priceText");
        ui.UniversalAlertWindow.gameObject.SetActive(false);
        Valdavio.IngameTutorialGrandfatherScreen grandfather = Hidden("GrandfatherScreen").AddComponent<Valdavio.IngameTutorialGrandfatherScreen>();
        grandfather.text = grandfather.gameObject.AddComponent<SmartLocalization.Editor.LocalizedText>();
        grandfather.character = grandfather.gameObject.AddComponent<Image>();
        IngameTutorial lessons = new GameObject("IngameTutorial").AddComponent<IngameTutorial>();
        // Each lesson's mode as its code reads it: FIND_FIRST_ITEM's arrow points at the item it puts
        // a magnet on, SELL_FIRST_ITEM waits for the sale, the kennel lessons point at the kennel, then
        // at the sticker of their action, STONE_TNT has a finish screen, the TNT lessons point into the
        // inventory; the others only show their screen.
        Dictionary<IngameTutorial.IngameTutorialTypes, IngameTutorial.IngameTutorialModes> modes = new Dictionary<IngameTutorial.IngameTutorialTypes, IngameTutorial.IngameTutorialModes> {
            { IngameTutorial.IngameTutorialTypes.FIND_FIRST_ITEM, IngameTutorial.IngameTutorialModes.OneAction },
            { IngameTutorial.IngameTutorialTypes.SELL_FIRST_ITEM, 0 },
            { IngameTutorial.IngameTutorialTypes.FOOD, IngameTutorial.IngameTutorialModes.KennelAction },
            { IngameTutorial.IngameTutorialTypes.FEAR, IngameTutorial.IngameTutorialModes.KennelAction },
            { IngameTutorial.IngameTutorialTypes.STONE_TNT, IngameTutorial.IngameTutorialModes.FinishAction },
            { IngameTutorial.IngameTutorialTypes.TNT_EXPLODE, IngameTutorial.IngameTutorialModes.ActionInInventory },
            { IngameTutorial.IngameTutorialTypes.TNT_EXPLODE_NEW, IngameTutorial.IngameTutorialModes.ActionInInventory } };
        lessons.tutorials = Enum.GetValues(typeof(IngameTutorial.IngameTutorialTypes)).Cast<IngameTutorial.IngameTutorialTypes>()
            .Select(t => new IngameTutorial.IngameTutorailEntry { type = t, mode = modes.ContainsKey(t) ? modes[t] : IngameTutorial.IngameTutorialModes.JustShow,
                isKennelTutorial = modes.ContainsKey(t) && modes[t] == IngameTutorial.IngameTutorialModes.KennelAction,
                text = t == IngameTutorial.IngameTutorialTypes.STONE_TNT ? "TutorialScene.Text.4"
                    : modes.ContainsKey(t) && modes[t] == IngameTutorial.IngameTutorialModes.ActionInInventory ? "Tutorial.Message.12" : "Tutorial.Message.14",
                finishText = "Tutorial.Message.12" }).ToArray();
        lessons.tutorialArrowForScreen = ui.screenArrow;
        lessons.text = ui.tutorialText;
        lessons.arrowPrefab = Prefab<SpriteRenderer>(prefabs, "LessonArrow").gameObject;
        lessons.dogArrow = Hidden("DogArrow");
        // The arrow over the inventory's TNT slot, its child the arrow that plays its show.
        lessons.inventoryArrow = Hidden("InventoryArrow");
        lessons.inventoryArrow.AddComponent<RectTransform>();
        Prefab<Animator>(lessons.inventoryArrow, "UpArrow");
        lessons.awardScreen = ui.awardScreen;
        lessons.tnt = (TNTBehaviour)prizes[3];
        Hidden("WearShop").AddComponent<komposter.WearShopController>();
        MultipleTrigger kennel = new GameObject("Kennel", typeof(BoxCollider2D)).AddComponent<MultipleTrigger>();
        kennel.transform.position = new Vector3(7, 1, 0);
        UnityEngine.Events.UnityAction[] clicks = { kennel.OnClickWear, kennel.OnClickHealthSticker, kennel.OnClickUpgrade, kennel.OnClickSleep, kennel.OnClickEat };
        StickerType[] types = { StickerType.WEAR, StickerType.HEALTH, StickerType.UPGRADE, StickerType.SLEEP, StickerType.EAT };
        kennel.Animators = clicks.Select(click =>
        {
            komposter.KennelSticker sticker = new GameObject("KennelSticker", typeof(Button)).AddComponent<komposter.KennelSticker>();
            sticker.animation = sticker.gameObject.AddComponent<Animation>();
            sticker.animation.clip = new AnimationClip { name = "StickerShow" };
            sticker.GetComponent<Button>().onClick.AddListener(click);
            return sticker;
        }).ToList();
        // The kennel lessons' magnets: at the kennel, then at the sticker of their action (eat, upgrade).
        Magnet(kennel.gameObject, IngameTutorial.IngameTutorialTypes.FOOD, Valdavio.IngameTutorialState.STARTED);
        Magnet(kennel.Animators[4].gameObject, IngameTutorial.IngameTutorialTypes.FOOD, Valdavio.IngameTutorialState.SECOND_STAGE);
        Magnet(kennel.gameObject, IngameTutorial.IngameTutorialTypes.FEAR, Valdavio.IngameTutorialState.STARTED);
        Magnet(kennel.Animators[2].gameObject, IngameTutorial.IngameTutorialTypes.FEAR, Valdavio.IngameTutorialState.SECOND_STAGE);
        StickersManager hints = new GameObject("StickersManager").AddComponent<StickersManager>();
        Set(hints, "_stickers", kennel.Animators.Select((s, i) => new StickerWidget { StickerTypeValue = types[i], GO = s.gameObject }).ToList());
        Set(hints, "_arrowPrefab", Prefab<RectTransform>(prefabs, "StickerArrow").gameObject);
    }

    /// <summary>
    /// A location: two ground layers with their stones (one in the second only TNT breaks) and boxes,
    /// the four parts of its portal, a bone, three crystals and two roll balls buried in the first, its background scene in its bundle,
    /// a blank portal prefab with the zone of its PORTAL_SETPART button; location 1 has its own shop
    /// top object.
    /// </summary>
    static UniLocationData Location(GameObject prefabs, int number, AssetLoadingManager.Assets bundle)
    {
        string name = "Location" + number;
        LocationData location = new LocationData { Width = 12, Height = 20, layers = new[] {
            new GroundLayer { endDepth = 9, StonesCount = 2, crystalsCount = 3, rollBallsCount = 2, boxes = new[] { new GroundLayer.BoxTypeEntry { count = 2 } } },
            new GroundLayer { startDepth = 10, endDepth = 19, StonesCount = 3, BlocksCount = 1, UndestroyableDropStone = 1 } } };
        LocationItemData[] items = Enumerable.Range(0, 5).Select(i =>
        {
            ItemBehaviour item = Prefab<ItemBehaviour>(prefabs, i < 4 ? name + "Part" + i : name + "Bone");
            item.gameObject.AddComponent<GuidForObject>().ItemGUIDString = "3c9f2d7a-6b1e-4f08-a2d5-" + number + "0000000000" + i;
            return item.gameObject.AddComponent<LocationItemData>();
        }).ToArray();
        location.partsPrefabs = items.Take(4).Select(item => item.GetComponent<ItemBehaviour>()).ToList();
        location.layers[0].items = items.Select(item => new ItemCountEntry { item = item, count = 1 }).ToArray();
        location.bgData.BGScene = new AssetLoadingManager.AssetBundleAssetEntry { assetbundle = bundle, assetName = name };
        location.bgData.portalPrefab = Zone<WorldButtonTrigger>(Prefab<RectTransform>(prefabs, name + "Portal").gameObject, WorldButtonsTypes.PORTAL_SETPART).gameObject;
        if (number == 1)
            location.bgData.SpecificBgObjectEntries = new List<BgObjectEntry> { new BgObjectEntry { type = TopObjectTypes.SHOP, go = Shop(prefabs, name + "Shop") } };
        UniLocationData data = new GameObject(name).AddComponent<UniLocationData>();
        data.prefabList = new List<PrefabLibrary.PrefabData>();
        data.locations = new[] { new LocationVersionEntry { location = location, version = new List<PlatformVersionEntry> { new PlatformVersionEntry() } } };
        return data;
    }

    /// <summary>A blank shop top-object prefab with the zone of its SELL button.</summary>
    static GameObject Shop(GameObject prefabs, string name)
    {
        return Zone<TrashButtonTrigger>(Prefab<RectTransform>(prefabs, name).gameObject, WorldButtonsTypes.SELL).gameObject;
    }

    /// <summary>
    /// A world-button zone of the type on the object, with the collider the dog enters and its own
    /// button, hidden until the zone shows it (its show clip, icon, text, price and arrow).
    /// </summary>
    static T Zone<T>(GameObject go, WorldButtonsTypes type) where T : WorldButtonTrigger
    {
        go.AddComponent<BoxCollider2D>();
        T zone = go.AddComponent<T>();
        zone.type = type;
        zone.button = Hidden("WorldButton").AddComponent<WorldButton>();
        zone.button.transform.SetParent(go.transform);
        zone.button.animation = zone.button.gameObject.AddComponent<Animation>();
        zone.button.animation.clip = new AnimationClip { name = WorldButton.ANIMATION_NAME };
        zone.button.text = Prefab<Text>(zone.button.gameObject, "Text").gameObject.AddComponent<SmartLocalization.Editor.LocalizedText>();
        Fill(zone.button, "icon", "priceCrystal", "priceText", "arrow");
        return zone;
    }

    /// <summary>Where a lesson's arrow points in the state.</summary>
    static void Magnet(GameObject at, IngameTutorial.IngameTutorialTypes lesson, Valdavio.IngameTutorialState state)
    {
        Valdavio.IngameTutorialArrowMagnet magnet = at.AddComponent<Valdavio.IngameTutorialArrowMagnet>();
        magnet.type = lesson;
        magnet.state = state;
    }

    static PauseButtonController PauseButton(string name, PausePanel panel)
    {
        PauseButtonController button = new GameObject(name, typeof(Animation)).AddComponent<PauseButtonController>();
        button.animation = button.GetComponent<Animation>();
        button.panel = panel;
        return button;
    }

    static GameObject Hidden(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    /// <summary>An item prefab, known by its GUID.</summary>
    static AbstractItem Prefab<T>(string name, string guid) where T : AbstractItem
    {
        GameObject prefab = Hidden(name);
        prefab.AddComponent<GuidForObject>().ItemGUIDString = guid;
        T item = prefab.AddComponent<T>();
        item.icon = Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero, 100f);
        return item;
    }

    /// <summary>An achievement prefab: one stage of the type per maxProgress given, each paying the award twice.</summary>
    static AchievementData Achievement(int number, string guid, AchievementConditionTypes type, AbstractItem award, params int[] max)
    {
        AchievementData data = Hidden("Achievement" + number).AddComponent<AchievementData>();
        data.numberInGameCenter = number;
        data.Guid = guid;
        data.conditions = max.Select(m => new AchievementCondition { type = type, maxProgress = m, overrideTask = max.Length > 1, award = new[] { new AchivementAwardEntry { item = award, countSize = 2 } } }).ToArray();
        return data;
    }

    /// <summary>A skill's row in the upgrade window; its costs and values are placeholders.</summary>
    static UpgradeBehaviour Upgrader(GameObject window)
    {
        GameObject row = new GameObject("Upgrade", typeof(Slider), typeof(Text));
        row.transform.SetParent(window.transform);
        UpgradeBehaviour upgrader = row.AddComponent<UpgradeBehaviour>();
        upgrader.Slider = row.GetComponent<Slider>();
        upgrader.CostText = row.GetComponent<Text>();
        upgrader.buyButton = new GameObject("Buy");
        upgrader.buyButton.transform.SetParent(row.transform);
        upgrader.CostPerUpgrade = new[] { 0, 100, 200, 400, 800 };
        upgrader.ValuePerUpgrade = new[] { 20, 25, 30, 35, 40 };
        return upgrader;
    }

    static T Prefab<T>(GameObject holder, string name) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(holder.transform);
        return go.AddComponent<T>();
    }

    /// <summary>Sets serialized fields to blank objects of their types, made under the target.</summary>
    static void Fill(Component target, params string[] fields)
    {
        foreach (string field in fields)
        {
            Type type = target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FieldType;
            GameObject go = new GameObject(field, typeof(RectTransform));
            go.transform.SetParent(target.transform);
            Set(target, field, type == typeof(GameObject) ? go : typeof(Transform).IsAssignableFrom(type) ? go.transform : (object)go.AddComponent(type));
        }
    }

    /// <summary>Sets a serialized private field, as the scene would.</summary>
    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }
}
