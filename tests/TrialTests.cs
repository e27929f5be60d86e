/*
 * Drives the full-game trial and the trial-dog offer through their managers, checking what the
 * player sees: whether the trial window is open, which of its button groups show, whether the full
 * game is owned, and the remaining trial count kept in PlayerPrefs. Trial assembles the shop, ads
 * and optional window before it creates the manager. Offered and PortalTrial build on it for the
 * two ways a trial gets offered, and SetPart feeds portal parts one at a time. The dog tests
 * rewrite the launch counter in the database before each simulated launch, so the state saved
 * across restarts decides which dog is offered.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class TrialTests : ShopTest
{
    TrialGameWindow window;
    Text freeText;
    GameObject restore, video;

    /// <summary>
    /// Parents a new Text under a named UI object, so tests can read the parent's activeSelf to
    /// learn whether that group of the window is shown.
    /// </summary>
    static Text Child(string parent)
    {
        Text text = Ui<Text>();
        text.transform.SetParent(Ui(parent).transform);
        return text;
    }

    /// <summary>The trial manager with the full game for sale, ads, and the trial window if asked.</summary>
    TrialGameManager Trial(bool withWindow = true)
    {
        StartDB();
        Create<SoundsController>();
        FullGameTrialBehaviour fullGame = Item<FullGameTrialBehaviour>("full_game", false);
        Store(fullGame);
        Create<InGameAdController>();
        // Clears the static instance left by an earlier setup, so that Trial(false) really leaves
        // the manager without a window.
        TrialGameWindow.Instance = null;
        if (withWindow)
            window = Make<TrialGameWindow>("_content", Ui("content").transform, "_buyText", Ui<Text>(), "_freeText", freeText = Child("free"),
                "_lightImage", Ui<Image>(), "_restoreButton", restore = Ui("restore"), "_videoButton", video = Ui("video"), "_timerText", Child("timer"));
        // The manager is created last, after the store holds the full game and the window exists.
        TrialGameManager manager = Make<TrialGameManager>("_fullGameTrialBehaviour", fullGame);
        Frames(2);
        return manager;
    }

    /// <summary>The game code lifts the block; Init then offers the free trial.</summary>
    TrialGameManager Offered()
    {
        TrialGameManager manager = Trial();
        // Init waits for this call. Offered then checks that the window opened with its free-trial
        // group visible, which is the starting state the other tests rely on.
        manager.UnBlockInit();
        Frames(11, 1f);
        Assert.True(window.gameObject.activeSelf);
        Assert.True(freeText.transform.parent.gameObject.activeSelf);
        return manager;
    }

    /// <summary>
    /// Reads the stored remaining trial value. The tests expect 1500 after a free start, 600 after
    /// a video and 0 once the trial is blocked.
    /// </summary>
    static int Left() => PlayerPrefs.GetInt("TrialGameManager_datetime");

    /// <summary>A location of four portal parts, the bag and the portal; then the trial manager.</summary>
    TrialGameManager PortalTrial()
    {
        LevelController.currentLevelData = new LocationData();
        // Four inactive part prefabs whose ids part0 to part3 match the ids SetPart adds to the
        // bag.
        for (int i = 0; i < 4; i++)
        {
            GameObject part = new GameObject("Part");
            part.SetActive(false);
            part.AddComponent<GuidForObject>().ItemGUIDString = "part" + i;
            LevelController.currentLevelData.partsPrefabs.Add(part.AddComponent<ItemBehaviour>());
        }
        BagController bag = Create<BagController>();
        bag.Upgrader = Create<UpgradeBehaviour>();
        // The bag's upgrader gets a one-step value table of 5 and a slider before the bag is used.
        bag.Upgrader.ValuePerUpgrade = new[] { 5 };
        bag.Upgrader.Slider = Create<Slider>();
        Create<CollectionController>();
        TrialGameManager manager = Trial();
        Create<PortalController>();
        // Fired after the portal exists so that the portal sees the location load.
        ApplicationEvents.OnLoad.Call();
        return manager;
    }

    /// <summary>The dog brings the next part to the portal.</summary>
    static void SetPart(int i)
    {
        BagController.Instance.AddItem("part" + i);
        PortalController.Instance.OnTrigger();
    }

    [Fact]
    public void TheFirstPortalPartOffersTheTrialAndTheFourthEndsIt()
    {
        PortalTrial();
        Frames(11, 1f);
        // Before any part arrives, the portal location keeps the window closed.
        Assert.False(window.gameObject.activeSelf);
        SetPart(0);
        Frames(11, 1f);
        Assert.True(freeText.transform.parent.gameObject.activeSelf);
        window.Free();
        Frames(5);
        SetPart(1);
        SetPart(2);
        // Parts 1 and 2 arrive with no frames between them, so the count is still the full 1500.
        Assert.Equal(1500, Left());
        SetPart(3);
        Frames(2);
        // The fourth part ends the trial: the count drops to 0 and the window reopens without the
        // free-trial group.
        Assert.Equal(0, Left());
        Assert.True(window.gameObject.activeSelf);
        Assert.False(freeText.transform.parent.gameObject.activeSelf);
    }

    [Fact]
    public void AFourthPartLeavesAGameBoughtDuringTheTrialOpen()
    {
        TrialGameManager manager = PortalTrial();
        SetPart(0);
        Frames(11, 1f);
        window.Free();
        Frames(5);
        manager.BuyFullGame(() => { });
        // Completes the pending purchase. The later parts, including the fourth, must leave the
        // bought game open and the count untouched.
        UnityPurchasing.CompletePendingPurchase();
        for (int i = 1; i < 4; i++)
            SetPart(i);
        Frames(2);
        Assert.True(manager.IsFullGameActive());
        Assert.Equal(1500, Left());
        Assert.False(window.gameObject.activeSelf);
    }

    [Fact]
    public void FreeTrialCountsDownAcrossARestartAndThenBlocksTheGame()
    {
        Offered();
        window.Free();
        Assert.Equal(1500, Left());
        Frames(30, 1f);
        int left = Left();
        // Starting from 1500, the range accepts a drop of anywhere from 20 to 40 over these 30
        // frames rather than an exact tick count.
        Assert.InRange(left, 1460, 1480);

        Restart();
        TrialGameManager manager = Trial();
        Frames(10, 1f);
        // After the restart the countdown resumes from the saved value, and ten more frames take
        // exactly ten off.
        Assert.Equal(left - 10, Left());
        Frames(150, 10f);
        // The long run uses up the count, which stops at 0 and blocks the game, with the window
        // shown minus its free option.
        Assert.Equal(0, Left());
        Assert.True(window.gameObject.activeSelf);
        Assert.False(freeText.transform.parent.gameObject.activeSelf);
        Assert.False(manager.IsFullGameActive());
    }

    [Fact]
    public void AtTheEndAVideoSetsTheTrialTo600Seconds()
    {
        TrialGameManager manager = Offered();
        window.Free();
        Frames(5);
        // Passing 4 ends the running trial, the same step the fourth portal part takes.
        manager.BlockTrial(4);
        Frames(2);
        Assert.Equal(0, Left());
        Assert.True(restore.activeSelf);
        Assert.True(video.activeSelf);
        // The video on the end screen restarts the trial at 600 and closes the window.
        window.VideoFreeGame();
        Frames(10);
        Assert.Equal(600, Left());
        Assert.False(window.gameObject.activeSelf);
    }

    [Fact]
    public void TheFullGameIsOwnedOnlyOnceBought()
    {
        TrialGameManager manager = Offered();
        window.Buy();
        Frames(2);
        // A buy that has not completed does not grant the game and leaves the window open.
        Assert.False(manager.IsFullGameActive());
        Assert.True(window.gameObject.activeSelf);
        window.Buy();
        UnityPurchasing.CompletePendingPurchase();
        Frames(10);
        Assert.True(manager.IsFullGameActive());
        Assert.False(window.gameObject.activeSelf);
        // Once the game is owned, roll ads are no longer allowed.
        Assert.False(InGameAdController.CanShowAD(InGameAdController.AD_SOURCES.ROLL));
    }

    [Fact]
    public void BlockTrialEndsAStartedTrialFromFourPartsEvenWithoutTheWindow()
    {
        TrialGameManager manager = Trial(false);
        // Called before any trial has started. StartTrialGame afterwards still begins a full 1500.
        manager.BlockTrial(4);
        Frames(11, 1f);
        manager.StartTrialGame();
        // Fewer than four parts leave the running trial alone, while four end it.
        manager.BlockTrial(3);
        Assert.Equal(1500, Left());
        manager.BlockTrial(4);
        Assert.Equal(0, Left());
    }
}

public class DogTrialTests : ShopTest
{
    /// <summary>
    /// Builds a dog entry. Only Bim is marked free in Launch's list, so Rex and Max are the locked
    /// candidates.
    /// </summary>
    static DogAnimation Dog(string name, bool free = false) => new DogAnimation { DogName = name, isFree = free };

    /// <summary>The launch n of the game, in the scene's order: the database, then the dogs.</summary>
    void Launch(int n)
    {
        DBController db = StartDB();
        DBParametrData launches = db.GetParamData((int)ParametrID.LAUNCH_COUNTER);
        // The counter is saved as n - 1 before the restart, so the launch run here is counted as
        // launch n.
        launches.IntValue = n - 1;
        db.AddObject(launches);
        Restart();
        // The database controller is created again after the restart so that the managers read the
        // saved counter.
        Create<DBController>();
        Create<DogsController>().dogs = new[] { Dog("Bim", true), Dog("Rex"), Dog("Max") };
        Create<DogsChoiser>();
        Create<TrialDogManager>();
        Frames(2);
    }

    /// <summary>
    /// Stores a trial record for a dog whose last offer was daysAgo days before now.
    /// </summary>
    static void Chosen(string dog, int daysAgo) =>
        PlayerPrefs.SetString("TrialDogManager_" + dog, JsonUtility.ToJson(new TrialDogInfo().SetLastTimeForChoise(DateTime.UtcNow.AddDays(-daysAgo))));

    [Fact]
    public void EveryFourthLaunchOffersTheLockedDogOfferedLeastRecently()
    {
        Chosen("Rex", 1);
        Chosen("Max", 2);
        Launch(4);
        // Max, offered two days ago, is older than Rex at one day, so Max is picked and Rex is not
        // available for a trial.
        Assert.Equal("Max", DogsController.GetDog().DogName);
        Assert.False(TrialDogManager.Instance.IsTrialAvailable("Rex"));
        Assert.True(TrialDogManager.Instance.StartTrial("Max"));
        TrialDogInfo saved = JsonUtility.FromJson<TrialDogInfo>(PlayerPrefs.GetString("TrialDogManager_Max"));
        saved.UpdateDateTime();
        // The record saved by StartTrial is read back, and after UpdateDateTime its end time must
        // fall within the last minute.
        Assert.InRange(saved.GetEndTimeTrial(), DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow);
    }

    [Fact]
    public void OtherLaunchesOfferNoneAndTheNextFourthTheOtherDog()
    {
        Launch(4);
        string first = DogsController.GetDog().DogName;
        Launch(5);
        // Launch 5 is not a fourth launch, so the free dog Bim is chosen, and the dog offered at
        // launch 4 is no longer available.
        Assert.Equal("Bim", DogsController.GetDog().DogName);
        Assert.False(TrialDogManager.Instance.IsTrialAvailable(first));
        Launch(8);
        // Launch 8 offers the remaining locked dog, which is neither the first one nor Bim.
        Assert.NotEqual(first, DogsController.GetDog().DogName);
        Assert.NotEqual("Bim", DogsController.GetDog().DogName);
    }
}
