using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DiggyDog.EnemyObject.DangerDoor;
using DiggyDog.EnemyObject.Thicket;
using MiriZa.SDK.ExEvent;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>The scene "Main" as the start builds it, driven with the engine's own input.</summary>
public class MainSceneTests : GameTest
{
    class Recorder : EventBehaviour
    {
        public readonly List<string> seen = new List<string>();

        [ExEventHandler(typeof(DogEvents.OnFailDigStone))]
        void OnFailDigStone(DogEvents.OnFailDigStone e) { seen.Add("Stone"); }

        [ExEventHandler(typeof(DogEvents.OnFailDigAnyProblem))]
        void OnFailDigAnyProblem(DogEvents.OnFailDigAnyProblem e) { seen.Add("AnyProblem"); }
    }

    /// <summary>The start, until location 0 has loaded.</summary>
    public MainSceneTests()
    {
        Program.OpenMain();
        Load();
    }

    static void Load()
    {
        for (int frame = 0; frame < 300 && (frame < 2 || LoadingScreen.IS_LOADING_NOW); frame++)
            Frames(1);
    }

    /// <summary>The program quits and starts again (beforeLoad run on its new scene), until its location has loaded.</summary>
    void Restart(System.Action beforeLoad = null)
    {
        Application.Quit();
        NewRun();
        Program.OpenMain();
        if (beforeLoad != null)
            beforeLoad();
        Load();
    }

    /// <summary>The man's first dialog, played through with a tap, lets the dog go.</summary>
    void EndTheMansDialog()
    {
        Frames(6);
        TutorialSceneCloudDisabler.Instance.OnPointerClick(new PointerEventData(null));
        Frames(20);
    }

    /// <summary>The trial's window, shown after the first part set, is answered with the free trial, which starts.</summary>
    void TakeTheTrial()
    {
        Frames(120);
        TrialGameWindow.Instance.Free();
        Frames(10);
        Assert.True(TrialGameManager.Instance.IsTrialStarted());
    }

    /// <summary>Nothing the engine ran may have logged an exception.</summary>
    public override void Dispose()
    {
        List<string> errors = Logs.FindAll(l => l.StartsWith("Exception"));
        base.Dispose();
        Assert.Empty(errors);
    }

    [Fact]
    public void TheBackKeyWithNothingOpenOpensThePause()
    {
        Engine.Press(KeyCode.Escape);
        Frames(3);
        Assert.True(PausePanel.Instance.pauseGO.activeSelf);
    }

    [Fact]
    public void ATapOnTheTouchAreaOpensTheItemPanel()
    {
        TouchInputHandler touch = TouchBehaviour.Instance.GetComponent<TouchInputHandler>();
        PointerEventData tap = new PointerEventData(null) { position = new Vector2(500, 500) };
        touch.OnPointerDown(tap);
        touch.OnPointerUp(tap);
        Frames(10);
        Assert.True(Singleton<ItemPanelController>.Instance.IsOpened());
        // The open panel blocks the kennel's upgrade sticker from opening its window.
        MultipleTrigger.Instance.Animators[2].Show();
        MultipleTrigger.Instance.Animators[2].GetComponent<Button>().onClick.Invoke();
        Assert.False(UpgradeWindow.Instance.gameObject.activeSelf);
    }

    [Fact]
    public void TheScreenArrowPointsAtATargetOffScreen()
    {
        Valdavio.IngameTutorialScreenArrow arrow = InterfaceController.instance.screenArrow;
        GameObject target = new GameObject("Target");
        target.transform.position = new Vector3(0, 1000, 0);
        arrow.Show(target.transform);
        Frames(2);
        Assert.True(arrow.image.enabled);
    }

    [Fact]
    public void TheMansDialogThrowsTheBallOnATapAndEndsTheFirstStageForGood()
    {
        // The camera zooms in (0.6 s), then the cloud waits; the zoom out takes 0.6 s more.
        Frames(6);
        Assert.Equal("Swipe to move the dog.", TutorialSceneController.Instance.npcCloud.message.GetComponent<Text>().text);
        DogBehaviour.instance.Move(Direction.Right);
        Assert.Equal(MovementState.NOTHING, DogBehaviour.instance.state);
        TutorialSceneCloudDisabler.Instance.OnPointerClick(new PointerEventData(null));
        Frames(7);
        Assert.Single(ItemsController.Instance.Items, i => i.ItemGUIDString == "af235241-b237-455f-a35f-6913a614318b");
        Assert.True(Camera.main.GetComponent<FollowBehaviour>().enabled);
        Frames(11);
        Assert.Equal(TutorialSceneController.TutorialState.STARTED, TutorialSceneController.GetKey(TutorialSceneTypes.DIALOG_MAN));
        Frames(2);
        Assert.Equal(TutorialSceneController.TutorialState.FINISHED, TutorialSceneController.GetKey(TutorialSceneTypes.DIALOG_MAN));
        MultipleTrigger.Instance.OnTriggerEnter2D(PlayerController.Instance.GetComponent<Collider2D>());
        Frames(2);
        Assert.All(MultipleTrigger.Instance.Animators, sticker => Assert.True(sticker.gameObject.activeSelf));
        Restart();
        Assert.Equal(TutorialSceneController.TutorialState.FINISHED, TutorialSceneController.GetKey(TutorialSceneTypes.DIALOG_MAN));
        Assert.Equal(TutorialSceneTypes.NONE, TutorialSceneController.GetCurrentSceneType());
    }

    [Fact]
    public void TheMiniMapPanelFadesOutAboveGroundAndBackUnderGround()
    {
        PlayerController.Instance.transform.position = new Vector3(3, 2, 0);
        Frames(10);
        Assert.False(MiniMapManager.Instance.GetMinimapPanelGO().activeSelf);
        PlayerController.Instance.transform.position = new Vector3(3, -5, 0);
        Frames(10);
        Assert.True(MiniMapManager.Instance.GetMinimapPanelGO().activeSelf);
    }

    [Fact]
    public void AnItemInTheBagIsCollectedAndSellsForCoins()
    {
        int money = MoneyController.Instance.Money;
        Assert.True(BagController.Instance.AddItem(InventoryItemsController.Instance.ball.ItemGUIDString));
        BagController.Instance.RemoveAllFromBag();
        Assert.True(MoneyController.Instance.Money > money);
    }

    [Fact]
    public void TheDogStopsAtAStoneAndSaysSo()
    {
        EndTheMansDialog();
        Recorder recorder = new GameObject("Recorder").AddComponent<Recorder>();
        DropStoneBehaviour stone = Singleton<Map>.Instance.GetComponentInChildren<DropStoneBehaviour>();
        PlayerController.Instance.transform.position = stone.transform.position + Vector3.up;
        DogBehaviour.instance.Move(Direction.Down);
        Assert.Equal(new[] { "Stone" }, recorder.seen);
    }

    [Fact]
    public void TheSideWallsKeepTheDogInTheMapBelowGroundAndOnTheSurface()
    {
        EndTheMansDialog();
        int last = MapController.MAP_WIDTH - 1;
        foreach (Vector3 start in new[] { new Vector3(0, -5, 0), new Vector3(last, -5, 0), new Vector3(1, 1, 0), new Vector3(last - 1, 1, 0) })
        {
            PlayerController.Instance.transform.position = start;
            Drag(start.x < last / 2 ? Direction.Left : Direction.Right, () => false, 60);
            Assert.Equal(start.x < last / 2 ? 0 : last, Mathf.RoundToInt(Dog.x));
        }
    }

    /// <summary>
    /// The dog digs down from the surface, the drag held, in a column open to the map's bottom with an
    /// open cell beside it at the fear's depth; the column.
    /// </summary>
    static int DigDownTillItStops()
    {
        int depth = (int)ScareController.Instance.Upgrader.GetMaxValue();
        int column = Enumerable.Range(0, MapController.MAP_WIDTH).First(c => Enumerable.Range(0, MapController.MAP_HEIGTH + 1).All(r => Open(c, r))
            && (c > 0 && Open(c - 1, depth) || c + 1 < MapController.MAP_WIDTH && Open(c + 1, depth)));
        DragX(column);
        Drag(Direction.Down, () => false);
        return column;
    }

    [Fact]
    public void FearStopsTheDigDownEachLevelBoughtLetsItDeeperAndTheMapsBottomKeepsTheDogIn()
    {
        EndTheMansDialog();
        Recorder recorder = new GameObject("Recorder").AddComponent<Recorder>();
        UpgradeBehaviour fear = ScareController.Instance.Upgrader;
        int column = DigDownTillItStops(), depth = (int)fear.GetMaxValue();
        Assert.Equal(-depth, Mathf.RoundToInt(Dog.y));
        Assert.Equal(new[] { "AnyProblem" }, recorder.seen);
        int side = column > 0 && Open(column - 1, depth) ? column - 1 : column + 1;
        DragX(side);
        Assert.Equal(side, Mathf.RoundToInt(Dog.x));
        // Coins earned by selling buy a fear level, which lets the dog deeper. The bag is filled
        // first: the sale's zone shows no button to a dog coming up into it with an empty bag.
        for (int i = 0; i < 10; i++)
            BagController.Instance.AddItem(LevelController.currentLevelData.layers[0].items[4].item.ItemGUIDString);
        DragX(column);
        DragY(1);
        Vector3 shop = Singleton<BackgroundController>.Instance.GetTopObject(TopObjectTypes.SHOP).transform.position;
        DragX(shop.x);
        ZoneAt(shop).button.OnClick();
        fear.Upgrade();
        Assert.Equal(1, fear.GetUpgradeLevel());
        DigDownTillItStops();
        Assert.Equal(-fear.ValuePerUpgrade[1], Mathf.RoundToInt(Dog.y));
        // At the last level it digs to the bottom row and stays there.
        fear.SetValue(fear.ValuePerUpgrade.Length - 1);
        DragY(1);
        DigDownTillItStops();
        Assert.Equal(-MapController.MAP_HEIGTH, Mathf.RoundToInt(Dog.y));
    }

    [Fact]
    public void ALocationChangeLoadsAFreshSceneWithItsOwnTopObjectsAndKeepsTheTasksProgress()
    {
        Assert.Equal("Shop(Clone)", Singleton<BackgroundController>.Instance.GetTopObject(TopObjectTypes.SHOP).name);
        AchievementStage stage = TakeTask();
        AchievementEvents.OnProgressAdd.Call(stage.type, 1);
        int walls = AdminWallController.Instance.transform.childCount, launches = DBController.GetLaunchCounter();
        foreach (int level in new[] { 1, 0 })
        {
            Singleton<LevelController>.Instance.GoToLocation(new NextLocationEntry { index = level });
            Load();
            Assert.Equal(level, LevelController.currentLevel);
            Assert.Equal(level == 1 ? "Location1Shop(Clone)" : "Shop(Clone)", Singleton<BackgroundController>.Instance.GetTopObject(TopObjectTypes.SHOP).name);
        }
        Assert.Equal(walls, AdminWallController.Instance.transform.childCount);
        Assert.Equal(2, AchievementsController.instance.GetStages().Count);
        Assert.Equal(launches, DBController.GetLaunchCounter());
        Assert.Equal(1f, Singleton<TaskLocationController>.Instance.GetCurrentTaskQuestData().AchievementStageLink.progress);
        Assert.Equal(TaskLocationState.STARTED, Singleton<TaskLocationController>.Instance.GetStateOfCurrentTask());
    }

    static T Prefab<T>(string guid) where T : Component
    {
        GameObject prefab = new GameObject(typeof(T).Name);
        prefab.SetActive(false);
        prefab.AddComponent<GuidForObject>().ItemGUIDString = guid;
        return prefab.AddComponent<T>();
    }

    [Fact]
    public void ADoorKeyTheDogReachesIsFoundForItsDoorAndGone()
    {
        const string KEY = "6a7b8c9d-0000-4000-8000-000000000001";
        DoorsController doors = DoorsController.Instance;
        doors.DoorsPrefabs = new[] { Prefab<DoorBehaviour>("6a7b8c9d-0000-4000-8000-000000000002") };
        doors.DoorKeysPrefabs = new[] { Prefab<DoorKeyBehaviour>(KEY) };
        doors.DoorKeysPrefabs[0].SpriteRenderer = doors.DoorKeysPrefabs[0].gameObject.AddComponent<SpriteRenderer>();
        doors.DoorColors = new Color32[1];
        // In a cell of column 3 where the generator buried no item.
        int row = Enumerable.Range(1, 9).First(r => ItemsController.Instance.Items.All(i => i.transform.position != new Vector3(3, -r, 0)));
        doors.SpawnDoorKey(KEY, 3, row, new DBDataKey());
        Assert.False(doors.CheckKey(doors.DoorsPrefabs[0].ItemGUIDString));

        PlayerController.Instance.transform.position = new Vector3(3, -row, 0);
        Frames(1);
        Assert.True(doors.CheckKey(doors.DoorsPrefabs[0].ItemGUIDString));
        Assert.Empty(ItemsController.Instance.Items.OfType<DoorKeyBehaviour>());
        Assert.Empty(BagController.Instance.Items);
        Assert.DoesNotContain(DBController.Instance.GetObjects<DBDataKey>(0), k => k.Guid == KEY);
    }

    [Fact]
    public void ARestoreGivesTheBoughtFirstDayOfferNothingAgain()
    {
        AbstractItem offer = Purchaser.Instance.items.First(i => i.storeID == "special_offer");
        DogsChoiser.Instance.DonatPopupMainMenuScript.BuyItem(offer);
        Assert.True(UnityPurchasing.CompletePendingPurchase());
        int crystals = DBController.Instance.GetParamData(100).IntValue;
        Application.platform = RuntimePlatform.IPhonePlayer;
        BillingController.instance.RestoreCompletedTransactions();
        Assert.Equal(crystals, DBController.Instance.GetParamData(100).IntValue);
    }

    [Fact]
    public void ASecondStartShowsTheStonesAndBoxesTheFirstLeft()
    {
        int stones = MapTest.OnMap<DropStoneBehaviour>().Count;
        int boxes = MapTest.OnMap<BoxBehaviour>().Count;
        Restart();
        Assert.Equal(stones, MapTest.OnMap<DropStoneBehaviour>().Count);
        Assert.Equal(boxes, MapTest.OnMap<BoxBehaviour>().Count);
        Assert.True(stones > 0 && boxes > 0);
    }

    /// <summary>The location items and usable items lying in the world.</summary>
    static IEnumerable<ItemBehaviour> InTheWorld => ItemsController.Instance.Items.Concat(ItemsController.Instance.useableItemsBehaviour);

    /// <summary>The dog digs to the map's copy of the location item.</summary>
    static void DigTo(ItemBehaviour prefab)
    {
        PlayerController.Instance.transform.position = InTheWorld.First(i => i.ItemGUIDString == prefab.ItemGUIDString).transform.position;
        Frames(1);
    }

    [Fact]
    public void DiggingToAnItemPutsItInTheBag()
    {
        ItemBehaviour part = LevelController.currentLevelData.partsPrefabs[0];
        DigTo(part);
        Assert.Equal(new[] { part.ItemGUIDString }, BagController.Instance.Items);
    }

    [Fact]
    public void ASecondStartShowsTheItemsLeftInTheirCellsAndItsFirstSetPartStartsTheTrial()
    {
        // A part and a ball dug to, of the five parts and bones and the three crystals and two balls buried.
        DigTo(LevelController.currentLevelData.partsPrefabs[0]);
        DigTo(ItemsController.Instance.useableItemsBehaviour.First(i => i.useableItem == Singleton<InventoryItemsController>.Instance.ball));
        List<string> left = InTheWorld.Select(i => i.ItemGUIDString + i.transform.position).OrderBy(s => s).ToList();
        Restart();
        Assert.Equal(left, InTheWorld.Select(i => i.ItemGUIDString + i.transform.position).OrderBy(s => s).ToList());
        Assert.Equal(8, left.Count);
        Assert.Equal(1, InTheBag(Singleton<InventoryItemsController>.Instance.ball));
        DigTo(LevelController.currentLevelData.partsPrefabs[1]);
        PortalController.Instance.OnTrigger();
        TakeTheTrial();
    }

    [Fact]
    public void TheFirstPortalPartStartsTheTrialAndTheFourthEndsItIntoTheBuyOnlyWindow()
    {
        GameObject free = ((Text)typeof(TrialGameWindow).GetField("_freeText", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(TrialGameWindow.Instance)).transform.parent.gameObject;
        foreach (ItemBehaviour part in LevelController.currentLevelData.partsPrefabs)
        {
            DigTo(part);
            PortalController.Instance.OnTrigger();
            if (part == LevelController.currentLevelData.partsPrefabs[0])
            {
                Frames(120);
                Assert.True(TrialGameWindow.Instance.gameObject.activeSelf && free.activeSelf);
                TrialGameWindow.Instance.Free();
                Frames(10);
                Assert.True(TrialGameManager.Instance.IsTrialStarted());
            }
        }
        Frames(2);
        Assert.True(TrialGameWindow.Instance.gameObject.activeSelf);
        Assert.False(free.activeSelf);
    }

    /// <summary>The one world-button zone whose collider holds the point.</summary>
    static WorldButtonTrigger ZoneAt(Vector3 point)
    {
        Collider2D[] found = new Collider2D[8];
        int count = Physics2D.OverlapPointNonAlloc(point, found, ~0);
        return found.Take(count).Select(c => c.GetComponent<WorldButtonTrigger>()).Single(z => z != null);
    }

    static bool Shown(WorldButton button) => button.gameObject.activeSelf && button.animation[WorldButton.ANIMATION_NAME].speed == -1;

    static Vector3 Dog => PlayerController.Instance.transform.position;

    /// <summary>The player holds a drag that way until the condition holds (or for the frames given), then lets go.</summary>
    static void Drag(Direction direction, System.Func<bool> until, int frames = 300)
    {
        TouchInputHandler touch = TouchBehaviour.Instance.GetComponent<TouchInputHandler>();
        Vector2 to = new Vector2(direction == Direction.Right ? 600 : direction == Direction.Left ? 400 : 500, direction == Direction.Up ? 600 : direction == Direction.Down ? 400 : 500);
        touch.OnPointerDown(new PointerEventData(null) { position = new Vector2(500, 500) });
        touch.OnDrag(new PointerEventData(null) { position = to });
        for (int frame = 0; frame < frames && !until(); frame++)
            Frames(1);
        touch.OnPointerUp(new PointerEventData(null));
        Frames(1);
    }

    /// <summary>The dog runs or digs along its row to x, or along its column to y.</summary>
    static void DragX(float x) => Drag(x > Dog.x ? Direction.Right : Direction.Left, () => Mathf.Abs(Dog.x - x) < 0.2f);
    static void DragY(float y) => Drag(y > Dog.y ? Direction.Up : Direction.Down, () => Mathf.Abs(Dog.y - y) < 0.2f);

    /// <summary>
    /// The column nearest x that the dog can dig down from the surface to the row, and then along the row to
    /// (x, -row), with no stone or block it may not dig in the way; -1 if none.
    /// </summary>
    static int Way(int x, int row)
    {
        return Enumerable.Range(0, MapController.MAP_WIDTH).OrderBy(c => Mathf.Abs(c - x)).Where(c => Enumerable.Range(0, row + 1).All(r => Open(c, r))
            && Enumerable.Range(Mathf.Min(c, x), Mathf.Abs(c - x) + 1).All(cx => Open(cx, row))).DefaultIfEmpty(-1).First();
    }

    /// <summary>The cell (x, -row) is dug, or the dog may dig it.</summary>
    static bool Open(int x, int row) => MapController.getBC(x, -row) != null && (MapController.getBC(x, -row).IsEmpty || MapController.getBC(x, -row).IsDigable);

    /// <summary>From the surface, the dog digs its way down the column and along the row to (x, -row).</summary>
    static void DigDown(int column, int x, int row)
    {
        DragX(column);
        DragY(-row);
        DragX(x);
    }

    /// <summary>The dog digs its way to the shallowest of the items on the map that it has a way to (taking what lies on it), and back up; its GUID.</summary>
    static string DigUp(IEnumerable<ItemBehaviour> prefabs)
    {
        var item = ItemsController.Instance.Items.Where(i => prefabs.Any(p => p.ItemGUIDString == i.ItemGUIDString)).OrderByDescending(i => i.transform.position.y)
            .Select(i => new { guid = i.ItemGUIDString, x = Mathf.RoundToInt(i.transform.position.x), row = -Mathf.RoundToInt(i.transform.position.y) })
            .Select(i => new { i.guid, i.x, i.row, column = Way(i.x, i.row) }).First(i => i.column >= 0);
        DigDown(item.column, item.x, item.row);
        DragX(item.column);
        DragY(1);
        return item.guid;
    }

    [Fact]
    public void TheDogWalkingIntoZonesGetsTheirButtonsAndStickersSetsAPartSellsTheBagBlowsUpAStoneButNotWithTheItemPanelOpen()
    {
        // At the start the dog stands in the portal's zone: its button shows, and hides as the dog leaves.
        WorldButton button = ZoneAt(LevelController.currentLevelData.bgData.portalPosition).button;
        Assert.True(Shown(button));
        EndTheMansDialog();
        DragY(1);
        DragX(2);
        Assert.False(Shown(button));
        // With a part dug up, the dog back in the zone sets it with the button.
        string part = DigUp(LevelController.currentLevelData.partsPrefabs);
        DragX(0);
        Assert.True(Shown(button));
        Assert.Equal("Set the part", button.text.textObject.text);
        button.OnClick();
        Assert.Contains(part, DBController.Instance.GetParamData(4800, 0).StringValue);
        TakeTheTrial();

        // The dog carrying items at the shop sells them with its button, but not while the item panel is open.
        if (!BagController.Instance.HaveItems())
            DigUp(LevelController.currentLevelData.layers[0].items.Select(entry => entry.item.GetComponent<ItemBehaviour>()));
        int money = MoneyController.Instance.Money, carried = BagController.Instance.Items.Count();
        Vector3 shop = Singleton<BackgroundController>.Instance.GetTopObject(TopObjectTypes.SHOP).transform.position;
        DragX(shop.x);
        button = ZoneAt(shop).button;
        Assert.True(Shown(button));
        Assert.Equal("Sell", button.text.textObject.text);
        Singleton<ItemPanelController>.Instance.Open(new Vector3(0, 0, 0));
        button.OnClick();
        Assert.Equal(carried, BagController.Instance.Items.Count());
        Singleton<ItemPanelController>.Instance.CloseIgnoreAnimation(true);
        button.OnClick();
        Assert.Empty(BagController.Instance.Items);
        Assert.True(MoneyController.Instance.Money > money);

        // At the kennel its stickers show, and they hide as the dog leaves.
        DragX(MultipleTrigger.Instance.transform.position.x);
        Frames(10);
        Assert.All(MultipleTrigger.Instance.Animators, sticker => Assert.True(sticker.gameObject.activeSelf));
        DragX(shop.x);
        Frames(10);
        Assert.All(MultipleTrigger.Instance.Animators, sticker => Assert.False(sticker.gameObject.activeSelf));

        // Digging at the stone only TNT breaks, from two cells above, beside or below it, the dog stops against it and
        // gets its button, which blows it up.
        // A fearless dog digs to it however deep it lies.
        ScareController.Instance.Upgrader.SetValue(ScareController.Instance.Upgrader.ValuePerUpgrade.Length - 1);
        DropStoneBehaviour stone = MapTest.OnMap<DropStoneBehaviour>().Single(s => s.IsUnDestroy);
        int sx = Mathf.RoundToInt(stone.transform.position.x), sRow = -Mathf.RoundToInt(stone.transform.position.y);
        var from = new[] { new { x = sx, row = sRow - 2, dx = 0, dy = -1, toward = Direction.Down }, new { x = sx - 2, row = sRow, dx = 1, dy = 0, toward = Direction.Right },
            new { x = sx + 2, row = sRow, dx = -1, dy = 0, toward = Direction.Left }, new { x = sx, row = sRow + 2, dx = 0, dy = 1, toward = Direction.Up } }
            .Where(a => a.x >= 0 && a.x < MapController.MAP_WIDTH && Open(a.x + a.dx, a.row - a.dy))
            .Select(a => new { a.x, a.row, a.toward, column = Way(a.x, a.row) }).First(a => a.column >= 0);
        DigDown(from.column, from.x, from.row);
        Drag(from.toward, () => false, 30);
        button = ZoneAt(stone.transform.position).button;
        Assert.True(Shown(button));
        button.OnClick();
        Frames(1);
        Assert.True(stone == null);
    }

    [Fact]
    public void ANewInstallsOfferRowCountsDownItsFirstDay()
    {
        DogsChoiser.Instance.DonatPopupMainMenuScript.Show();
        Frames(2);
        Text timer = (Text)typeof(DonatWindowElement).GetField("_actionTimer", BindingFlags.Instance | BindingFlags.NonPublic)
            .GetValue(DogsChoiser.Instance.DonatPopupMainMenuScript.GetComponentInChildren<DonatWindowElement>());
        Assert.StartsWith("23:59:", timer.text);
    }

    [Fact]
    public void TheDownPanelsButtonOpensTheUpgradeWindowByItsName()
    {
        InterfaceController.instance.downPanel.GetComponentInChildren<WindowOpener>().GetComponent<Button>().onClick.Invoke();
        Assert.True(UpgradeWindow.Instance.gameObject.activeSelf);
    }

    [Fact]
    public void TheMiniMapWindowClosedByTheBackKeyBringsTheCornerMapBack()
    {
        PlayerController.Instance.transform.position = new Vector3(3, -5, 0);
        Frames(10);
        GameObject corner = MiniMapManager.Instance.GetMinimapPanelGO();
        corner.GetComponent<Button>().onClick.Invoke();
        Frames(10);
        Assert.False(corner.activeSelf);
        Engine.Press(KeyCode.Escape);
        Frames(10);
        Assert.False(InterfaceController.instance.IsAnyWindowsOpened());
        Assert.True(corner.activeSelf);
    }

    /// <summary>A later start, once the next task is due.</summary>
    void RestartWithTheNextTaskDue()
    {
        PlayerPrefs.SetString("next_quest_issue", System.DateTime.Now.AddMinutes(-1).ToBinary().ToString());
        Restart();
    }

    /// <summary>A later start, where grandma's task is taken.</summary>
    AchievementStage TakeTask()
    {
        RestartWithTheNextTaskDue();
        TaskLocationController tasks = Singleton<TaskLocationController>.Instance;
        Assert.Equal(TaskLocationState.NOT_STARTED, tasks.GetStateOfCurrentTask());
        tasks.ShowTask();
        Singleton<UI.QuestInfoWindow>.Instance.Accept();
        return tasks.GetCurrentTaskQuestData().AchievementStageLink;
    }

    [Fact]
    public void GrandmasTasksAreFinishedAndPaidUntilNoneIsLeftThenNoneIsOffered()
    {
        TaskLocationController tasks;
        do
        {
            AchievementStage stage = TakeTask();
            tasks = Singleton<TaskLocationController>.Instance;
            AchievementEvents.OnProgressAdd.Call(stage.type, stage.maxProgress);
            Assert.Equal(TaskLocationState.WAIT_AWARD, tasks.GetStateOfCurrentTask());
            tasks.ShowTask();
            Frames(12);
            tasks.windowAward.OKButton();
            Assert.Equal(AchievementStageStatus.AWARDED, stage.status);
        }
        while (tasks.GetCurrentTaskQuestData() != null);
        RestartWithTheNextTaskDue();
        Assert.Null(Singleton<TaskLocationController>.Instance.GetCurrentTaskQuestData());
        Assert.Equal(TaskLocationState.WAIT_AVAILABLE, Singleton<TaskLocationController>.Instance.GetStateOfCurrentTask());
    }

    static int InTheBag(AbstractItem item) => Singleton<InventoryItemsController>.Instance.inventoryItems.Values.Where(d => d.item == item).Sum(d => d.count);

    static int Lying(AbstractItem item) => ItemsController.Instance.useableItemsBehaviour.Count(i => i.useableItem == item);

    [Fact]
    public void AwardsLyingWhereTheDogComesGoIntoTheBagOrTheirBalancesAndStayLyingWhileTheBagHasNoRoom()
    {
        // A grandma task's award of two balls drops at the dog, which has it at once.
        DBController.Instance.AddObject(new DBParametrData((int)ParametrID.IDTASKLOCATION) { IntValue = (int)TaskLocationState.WAIT_AWARD, StringValue = "7:0:2:2" });
        Restart(() =>
        {
            DBAchievementData run = DBController.Instance.GetObjects<DBAchievementData>().Single(a => a.achievementGuid.EndsWith("72"));
            run.status = AchievementStageStatus.COMPLETED;
            DBController.Instance.AddObject(run);
        });
        InventoryItemsController inventory = Singleton<InventoryItemsController>.Instance;
        EndTheMansDialog();
        Singleton<TaskLocationController>.Instance.ShowTask();
        Frames(12);
        Singleton<TaskLocationController>.Instance.windowAward.OKButton();
        Frames(1);
        Assert.Equal(2, InTheBag(inventory.ball));
        // A task's gold, had at once, is money, in no bag slot.
        inventory.goldPrefab.OnGetByRoll(120, false, null);
        Frames(1);
        Assert.Equal(120, MoneyController.Instance.Money);
        Assert.Equal(0, Lying(inventory.goldPrefab));
        // A paid achievement stage's crystals drop at grandma, beside the three buried; the dog walks
        // away, and they still lie there on a second start, until it walks back: crystals, in no bag slot.
        DragX(3);
        AchievementEvents.OnClickGetAwardForAchievementStage.Call(AchievementsController.instance.GetStages().Single(s => s.status == AchievementStageStatus.COMPLETED));
        Frames(12);
        AchievementsController.instance.windowAward.OKButton();
        Frames(1);
        Assert.Equal(5, Lying(inventory.crystalPrefab));
        Restart();
        inventory = Singleton<InventoryItemsController>.Instance;
        Assert.Equal(5, Lying(inventory.crystalPrefab));
        DragX(0);
        Assert.Equal(new[] { 3, 2, 120, 2 }, new[] { Lying(inventory.crystalPrefab), InTheBag(inventory.ball), MoneyController.Instance.Money, DBController.Instance.GetParamData(100).IntValue });
        Assert.Single(inventory.inventoryItems);
        // The gold buys a skill's first level.
        ScareController.Instance.Upgrader.Upgrade();
        Assert.Equal(1, ScareController.Instance.Upgrader.GetUpgradeLevel());
        // With every free bag slot holding gold, a TNT stays lying at the dog.
        for (int slot = 0; slot < inventory.bagSlotsCount; slot++)
            if (!inventory.inventoryItems.ContainsKey(slot) && !inventory.IsBlocked(slot))
                inventory.SetItemToSlot(inventory.goldPrefab, true, slot);
        Singleton<IngameTutorial>.Instance.tnt.OnGetByRoll(1, false, null);
        Frames(5);
        Assert.Equal(1, Lying(Singleton<IngameTutorial>.Instance.tnt));
        Assert.False(inventory.IsHaveTntInInventory());
        inventory.ClearSlot(true, inventory.inventoryItems.First(pair => pair.Value.item == inventory.goldPrefab).Key);
        Frames(1);
        Assert.True(inventory.IsHaveTntInInventory());
    }

    [Fact]
    public void TheOfferRowPaidInTheSceneCreditsItsCrystalsWithTheAward()
    {
        DonatWindowElement row = DogsChoiser.Instance.DonatPopupMainMenuScript.GetComponentInChildren<DonatWindowElement>(true);
        row.Buy();
        Frames(2);
        Assert.Null(DBController.Instance.GetParamData(100));
        row.Buy();
        Assert.True(UnityPurchasing.CompletePendingPurchase());
        Assert.Equal(1000, DBController.Instance.GetParamData(100).IntValue);
        Assert.True(InterfaceController.instance.awardScreen.gameObject.activeSelf);
        Assert.Equal("1000", InterfaceController.instance.awardScreen.countText.text);
        // The FULLGAME world button's popup.
        DonatPopup shop = Singleton<DonatPopup>.Instance;
        shop.Show(DonatType.FULL_GAME);
        Frames(10);
        Assert.Equal(new[] { true, false }, shop.pages.Select(page => page.activeSelf));
        shop.Hide();
    }

    /// <summary>The dog bumps the stone only TNT breaks; the lessons' screen, if it shows.</summary>
    static Valdavio.IngameTutorialGrandfatherScreen BumpTheTntStone()
    {
        PlayerController.Instance.transform.position = MapTest.OnMap<DropStoneBehaviour>().Single(s => s.IsUnDestroy).transform.position + Vector3.up;
        DogBehaviour.instance.Move(Direction.Down);
        return Singleton<Valdavio.IngameTutorialGrandfatherScreen>.Instance;
    }

    [Fact]
    public void OnASaveBefore2256TheLessonsEndWithTheirActionsAndTheStoneLessonsScreensGiveATntOnce()
    {
        // This build's save (2290) runs no lesson.
        EndTheMansDialog();
        Assert.False(BumpTheTntStone().gameObject.activeSelf);
        Assert.False(Singleton<IngameTutorial>.Instance.IsTutorialActive());
        DBParametrData version = DBController.Instance.GetParamData((int)ParametrID.GAME_VERSION);
        version.IntValue = 2255;
        DBController.Instance.AddObject(version);
        Restart();
        // The buried balls and crystals are taken away, so the lesson's ball is the first the dog finds.
        foreach (ItemBehaviour buried in ItemsController.Instance.useableItemsBehaviour.ToList())
            Object.Destroy(buried.gameObject);
        // The bone found ends the first lesson and starts the sale's, which the sale ends, its hint hidden.
        DigTo(LevelController.currentLevelData.layers[0].items[4].item.GetComponent<ItemBehaviour>());
        Assert.Equal(new[] { Valdavio.IngameTutorialState.FINISHED, Valdavio.IngameTutorialState.STARTED }, new[] { IngameTutorial.IngameTutorialTypes.FIND_FIRST_ITEM, IngameTutorial.IngameTutorialTypes.SELL_FIRST_ITEM }.Select(IngameTutorial.GetKey));
        Singleton<Valdavio.IngameTutorialGrandfatherScreen>.Instance.Close();
        Vector3 shop = Singleton<BackgroundController>.Instance.GetTopObject(TopObjectTypes.SHOP).transform.position;
        PlayerController.Instance.transform.position = shop;
        Frames(1);
        ZoneAt(shop).button.OnClick();
        Assert.Equal(Valdavio.IngameTutorialState.FINISHED, IngameTutorial.GetKey(IngameTutorial.IngameTutorialTypes.SELL_FIRST_ITEM));
        Assert.True(InterfaceController.instance.tutorialText.animator.GetCurrentAnimatorStateInfo(0).IsName("TutorialReverseScale"));
        // The fear stop starts the fear lesson, which at the kennel moves on to its upgrade sticker; the level bought ends it.
        DigDownTillItStops();
        Assert.Equal(Valdavio.IngameTutorialState.STARTED, IngameTutorial.GetKey(IngameTutorial.IngameTutorialTypes.FEAR));
        Singleton<Valdavio.IngameTutorialGrandfatherScreen>.Instance.Close();
        DragY(1);
        DragX(MultipleTrigger.Instance.transform.position.x);
        Frames(10);
        Assert.Equal(Valdavio.IngameTutorialState.SECOND_STAGE, IngameTutorial.GetKey(IngameTutorial.IngameTutorialTypes.FEAR));
        MoneyController.Instance.AddMoney(100);
        ScareController.Instance.Upgrader.Upgrade();
        Assert.Equal(Valdavio.IngameTutorialState.FINISHED, IngameTutorial.GetKey(IngameTutorial.IngameTutorialTypes.FEAR));

        // The stone lesson's screen, closed, shows its finish screen, which closed gives a TNT; once.
        Valdavio.IngameTutorialGrandfatherScreen screen = BumpTheTntStone();
        Assert.Equal("TutorialScene.Text.4", screen.text.localizedKey);
        screen.Close();
        Assert.True(screen.gameObject.activeSelf);
        Assert.Equal("Tutorial.Message.12", screen.text.localizedKey);
        screen.Close();
        TNTBehaviour tnt = Singleton<IngameTutorial>.Instance.tnt;
        Frames(1);
        Assert.True(Singleton<InventoryItemsController>.Instance.IsHaveTntInInventory());
        Assert.Equal(0, Lying(tnt));
        Assert.True(InterfaceController.instance.awardScreen.gameObject.activeSelf);
        Assert.Same(tnt.icon, InterfaceController.instance.awardScreen.icon.sprite);
        // A ball picked up starts its lesson.
        Singleton<InventoryItemsController>.Instance.ball.OnGetByRoll(1, false, null);
        Frames(1);
        Assert.Equal(Valdavio.IngameTutorialState.FINISHED, IngameTutorial.GetKey(IngameTutorial.IngameTutorialTypes.FIRST_ROLL_BALL));
        Assert.True(screen.gameObject.activeSelf);
        // Once: a later bump starts the lesson of the TNT in the bag instead.
        Restart();
        BumpTheTntStone();
        Assert.Equal(1, InTheBag(Singleton<IngameTutorial>.Instance.tnt));
        Assert.Equal(Valdavio.IngameTutorialState.STARTED, IngameTutorial.GetKey(IngameTutorial.IngameTutorialTypes.TNT_EXPLODE_NEW));
        // The start's first open of the panel shows the TNT in its slot, the inventory arrow on it.
        ATapOnTheTouchAreaOpensTheItemPanel();
        InventoryElement slot = Singleton<ItemPanelController>.Instance.GetElementWithTnt();
        Assert.Same(Singleton<IngameTutorial>.Instance.inventoryArrow.transform.parent, slot.transform);
        Assert.True(Singleton<IngameTutorial>.Instance.inventoryArrow.activeSelf);
        // A tap on that slot underground uses the TNT from the bag.
        slot.OnClick();
        Assert.Equal(0, InTheBag(Singleton<IngameTutorial>.Instance.tnt));
    }

    /// <summary>A thicket and a danger door in the location's prefab library, as a location with them has.</summary>
    static void HazardPrefabs()
    {
        GameObject holder = new GameObject("Hazards");
        holder.SetActive(false);
        GameObject[] prefabs = { new GameObject("Thicket"), new GameObject("DangerDoor") };
        foreach (GameObject prefab in prefabs)
            prefab.transform.SetParent(holder.transform);
        prefabs[0].AddComponent<ThicketBehaviour>().graphicRenderer = prefabs[0].AddComponent<SpriteRenderer>();
        DangerDoorBehaviour door = prefabs[1].AddComponent<DangerDoorBehaviour>();
        foreach (string part in new[] { "_upDoorTransform", "_downDoorTransform" })
            typeof(DangerDoorBehaviour).GetField(part, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(door, new GameObject(part).transform);
        Singleton<LevelController>.Instance.locations[0].prefabList.AddRange(new[] {
            new PrefabLibrary.PrefabData { type = PrefabLibrary.PrefabType.thicket, prefab = prefabs[0] },
            new PrefabLibrary.PrefabData { type = PrefabLibrary.PrefabType.dangerDoor, prefab = prefabs[1] } });
    }

    /// <summary>The cell at world (x, y) is empty and clear on the mini-map.</summary>
    static bool Emptied(int x, int y)
    {
        Texture texture = ((RawImage)typeof(MiniMapManager).GetField("_levelImage", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(MiniMapManager.Instance)).texture;
        Color[] pixels = (Color[])typeof(Texture2D).GetField("pixels", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(texture);
        return MapController.getBC(x, y).IsEmpty && pixels[-y * texture.width + x].a == 0;
    }

    [Fact]
    public void DugAndBlownCellsAndTheHazardsCellsStayEmptyAndClearOnTheMiniMapOnASecondStart()
    {
        EndTheMansDialog();
        // The generator's template lays a thicket and a danger door in row 12; the level is saved, as on a pause.
        HazardPrefabs();
        new MapGenerator().DrawGenerateTemplate(new GenerateTemplate { SizeX = 2, SizeY = 1, chests = new ChestBehaviour[0], tiles = new[] {
            new TemplateObject { typ = GenerateTemplateDesignations.TH }, new TemplateObject { typ = GenerateTemplateDesignations.DD } } }, 2, 12, null);
        Frames(1);
        MapController.Instance.SaveLevel();

        // A drag left from (6, -row) digs (5, -row) and (4, -row), in a row of the second layer where the three hold
        // no stone and may be dug; a drag back right runs through them.
        int row = Enumerable.Range(10, 9).First(r => r != 12 && new[] { 4, 5, 6 }.All(c => Open(c, r)));
        PlayerController.Instance.transform.position = new Vector3(6, -row, 0);
        TouchInputHandler touch = TouchBehaviour.Instance.GetComponent<TouchInputHandler>();
        touch.OnPointerDown(new PointerEventData(null) { position = new Vector2(500, 500) });
        touch.OnDrag(new PointerEventData(null) { position = new Vector2(400, 500) });
        Frames(15);
        Assert.True(Emptied(5, -row) && Emptied(4, -row));
        float x = PlayerController.Instance.transform.position.x;
        touch.OnDrag(new PointerEventData(null) { position = new Vector2(600, 500) });
        Frames(2);
        Assert.Equal(MovementState.Run, DogBehaviour.instance.state);
        Assert.Equal(x + 0.6f, PlayerController.Instance.transform.position.x, 3);
        touch.OnPointerUp(new PointerEventData(null));

        // A TNT (blast radius 1) used at (8, -14), and a stone blown up (the stone button's work).
        PlayerController.Instance.transform.position = new Vector3(8, -14, 0);
        UseableItemController.Instance.GetItem("5b1e0c57-4f0e-4a6e-9c37-2a9f7d1e8b05").GetComponent<TNTBehaviour>().ClickFromPanel();
        Frames(21);
        DropStoneBehaviour stone = Singleton<Map>.Instance.GetComponentInChildren<DropStoneBehaviour>();
        Vector3 stoneAt = stone.transform.position;
        stone.Explode();

        Restart(HazardPrefabs);
        int[] emptied = { 5, -row, 4, -row, 8, -14, 7, -14, 9, -14, 8, -13, 8, -15, 2, -12, 3, -12, (int)stoneAt.x, (int)stoneAt.y };
        for (int i = 0; i < emptied.Length; i += 2)
            Assert.True(Emptied(emptied[i], emptied[i + 1]), emptied[i] + ", " + emptied[i + 1]);
        Assert.False(MapController.getBC(6, -12).IsEmpty);
        Assert.Equal(new Vector3(2, -12, 0), Assert.Single(MapTest.OnMap<ThicketBehaviour>()).transform.position);
        Assert.Equal(new Vector3(3, -12, 0), Assert.Single(MapTest.OnMap<DangerDoorBehaviour>()).transform.position);
    }
}
