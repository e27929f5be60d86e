/*
 * Runs the scene tutorial on location 0 and checks how TutorialSceneController moves between
 * stages. The tests cover when the first stage starts, which stage follows when one finishes, when
 * low food jumps ahead, what is saved across a restart and what each stage's props do. World
 * builds the scene every stage reads, BallWorld adds the ball thrower, and Dog adds a dog with
 * touch input. Stage state is read through Current and GetKey, and the tests expect saved progress
 * to survive the local Restart.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Valdavio;
using Xunit;
using T = TutorialSceneTypes;

public class TutorialSceneTests : GameTest
{
    FoodController food;
    InterfaceController ui;
    TutorialSceneController tutorial;

    /// <summary>
    /// Builds a stage with only its type set. Tests set any extra fields on the returned object.
    /// </summary>
    static TutorialSceneStage Stage(T type)
    {
        return new TutorialSceneStage { type = type };
    }

    /// <summary>
    /// Upgrader whose single value step sets the maximum. For food, 100 makes half equal 50 in the
    /// low-food tests.
    /// </summary>
    static UpgradeBehaviour Upgrader(int max)
    {
        UpgradeBehaviour upgrader = Create<UpgradeBehaviour>();
        upgrader.Slider = upgrader.gameObject.AddComponent<Slider>();
        upgrader.ValuePerUpgrade = new[] { max };
        return upgrader;
    }

    /// <summary>
    /// Creates a named object that is already switched off, for props the tutorial is expected to
    /// switch on.
    /// </summary>
    static GameObject Inactive(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    /// <summary>The scene of location 0 with what every stage start and finish reads; the location is loaded by the third frame.</summary>
    void World(params TutorialSceneStage[] stages)
    {
        // Level 0 is the location the stages belong to, and on another level no stage starts.
        LevelController.currentLevel = 0;
        Create<DBController>();
        Create<LevelController>();
        Create<SleepController>();
        Create<DeathContoller>();
        food = Create<FoodController>();
        food.Upgrader = Upgrader(100);
        // Tagged MainCamera, the tag that Unity's Camera.main looks up.
        Create<Camera>().tag = "MainCamera";
        ui = Create<InterfaceController>();
        ui.screenArrow = Create<IngameTutorialScreenArrow>();
        ui.screenArrow.image = ui.screenArrow.gameObject.AddComponent<Image>();
        // The bow cloud and the tutorial text start hidden so tests can see stages switch them on.
        ui.bowCloud = Inactive("BowCloud");
        GameObject text = Inactive("TutorialText");
        ui.tutorialText = text.AddComponent<TutorialText>();
        ui.tutorialText.animator = text.AddComponent<Animator>();
        ui.tutorialText.localizedText = text.AddComponent<SmartLocalization.Editor.LocalizedText>();
        // The controller is created last and is given the stage list in the order it runs them.
        tutorial = Create<TutorialSceneController>();
        tutorial.stages = stages;
    }

    /// <summary>The controller's OnDestroy leaves sleep forbidden for good (a static flag); later tests start with it allowed.</summary>
    public override void Dispose()
    {
        base.Dispose();
        TutorialSceneController.CAN_SLEEP = true;
    }

    /// <summary>
    /// The type of the stage now running, or NONE when no stage is running.
    /// </summary>
    static T Current
    {
        get { return TutorialSceneController.GetCurrentSceneType(); }
    }

    /// <summary>
    /// Quits and resets the engine. The tests then read saved progress in the next World.
    /// </summary>
    static void Restart()
    {
        Application.Quit();
        Engine.Reset();
    }

    [Fact]
    public void TheFirstStageStartsAfterTheLocationLoad()
    {
        World(Stage(T.DIALOG_MAN), Stage(T.GOTO_RAGS));
        // Three frames let the location load, after which the first listed stage has started.
        Frames(3);
        Assert.Equal(T.DIALOG_MAN, Current);
        Assert.Equal(TutorialSceneController.TutorialState.STARTED, TutorialSceneController.GetKey(T.DIALOG_MAN));
    }

    [Fact]
    public void NoStageStartsOnAnotherLevelOrOnASaveOlderThan2290()
    {
        // Level 1 is saved, so location 0's stages are not run.
        PlayerPrefs.SetInt("LevelController_level", 1);
        World(Stage(T.DIALOG_MAN));
        Frames(3);
        Assert.Equal(T.NONE, Current);

        DBParametrData version = DBController.Instance.GetParamData((int)ParametrID.GAME_VERSION);
        // A saved game version of 2289, below 2290, also stops any stage from starting, even on
        // level 0.
        version.IntValue = 2289;
        DBController.Instance.AddObject(version);
        PlayerPrefs.SetInt("LevelController_level", 0);
        Restart();
        World(Stage(T.DIALOG_MAN));
        Frames(3);
        Assert.Equal(T.NONE, Current);
    }

    [Fact]
    public void FinishingTheCurrentStageStartsTheNextInOrder()
    {
        World(Stage(T.DIALOG_MAN), Stage(T.GOTO_RAGS), Stage(T.SECOND_ITEM_GET));
        Frames(3);
        // Finishing a stage that is not current returns false and changes nothing.
        Assert.False(TutorialSceneController.FinishTutorial(T.GOTO_RAGS));
        Assert.True(TutorialSceneController.FinishTutorial(T.DIALOG_MAN));
        Assert.Equal(T.GOTO_RAGS, Current);
        Assert.Equal(TutorialSceneController.TutorialState.FINISHED, TutorialSceneController.GetKey(T.DIALOG_MAN));
    }

    [Fact]
    public void OnlyFinishedStagesAreKeptSoAStartedOneStartsAgainAfterARestart()
    {
        World(Stage(T.DIALOG_MAN), Stage(T.GOTO_RAGS));
        Frames(3);
        TutorialSceneController.FinishTutorial(T.DIALOG_MAN);
        Restart();
        World(Stage(T.DIALOG_MAN), Stage(T.GOTO_RAGS));
        Frames(3);
        Assert.Equal(T.GOTO_RAGS, Current);
        // Only DIALOG_MAN is written, as its type number, a bar, its state and an end mark. The
        // started GOTO_RAGS is not written, so it runs again.
        Assert.Equal((int)T.DIALOG_MAN + "|2@", DBController.Instance.GetParamData(SaveController.SCENE_TUTORIAL, -1).StringValue);
    }

    [Fact]
    public void FoodBelowHalfStartsLowFoodWithTheBowlCloud()
    {
        World(Stage(T.DIALOG_MAN), Stage(T.GOTO_RAGS), Stage(T.LOW_FOOD));
        Frames(3);
        // 49 is under half of the upgrader's 100, so finishing DIALOG_MAN jumps to LOW_FOOD
        // instead of GOTO_RAGS.
        food.Value = 49;
        TutorialSceneController.FinishTutorial(T.DIALOG_MAN);
        Assert.Equal(T.LOW_FOOD, Current);
        Assert.True(ui.bowCloud.activeSelf);
    }

    [Fact]
    public void LowFoodWaitsWhileTheNextStageBlocksIt()
    {
        TutorialSceneStage blocking = Stage(T.GOTO_RAGS);
        // With the next stage marked as blocking, even food at 10 leaves LOW_FOOD not started, and
        // GOTO_RAGS runs instead.
        blocking.blockFoodTutorial = true;
        World(Stage(T.DIALOG_MAN), blocking, Stage(T.LOW_FOOD));
        Frames(3);
        food.Value = 10;
        TutorialSceneController.FinishTutorial(T.DIALOG_MAN);
        Assert.Equal(T.GOTO_RAGS, Current);
        Assert.Equal(TutorialSceneController.TutorialState.NOT_STARTED, TutorialSceneController.GetKey(T.LOW_FOOD));
    }

    /// <summary>
    /// Adds a dog whose animator uses the object's skeleton, plus the touch input with its circle.
    /// </summary>
    DogBehaviour Dog()
    {
        GameObject go = new GameObject("Dog");
        SkeletonAnimation skeleton = go.AddComponent<SkeletonAnimation>();
        DogBehaviour dog = go.AddComponent<DogBehaviour>();
        dog.dogAnimator.skeleton = skeleton;
        Create<TouchBehaviour>().circle = new GameObject("Circle");
        return dog;
    }

    [Fact]
    public void TheSellDialogEmptiesTheBag()
    {
        TutorialSceneStage sell = Stage(T.FIRST_ITEM_SELL_DIALOG);
        // A stage with a start dialog gets its two text keys and the NPC it belongs to.
        sell.haveStartDialog = true;
        sell.startTexts = "TutorialScene.Text.1";
        sell.endTexts = "TutorialScene.Text.2";
        sell.DialogNPC = new GameObject("Sam").transform;
        World(sell);
        Dog();
        TutorialSceneCameraScaler scaler = Create<TutorialSceneCameraScaler>();
        scaler.follow = Create<FollowBehaviour>();
        scaler.camera = scaler.gameObject.AddComponent<Camera>();
        TutorialSceneCloudDisabler disabler = Create<TutorialSceneCloudDisabler>();
        GameObject cloud = Inactive("Cloud");
        // The NPC cloud is given both its animation and its localized message.
        tutorial.npcCloud = cloud.AddComponent<TutorialSceneCloud>();
        tutorial.npcCloud.animation = cloud.AddComponent<Animation>();
        tutorial.npcCloud.message = cloud.AddComponent<SmartLocalization.Editor.LocalizedText>();
        Create<CollectionController>();
        Create<MoneyController>();
        BagController bag = Create<BagController>();
        bag.Upgrader = Upgrader(6);
        // The bag holds up to 6 and pays 5 per item, so selling the one item added below raises
        // money by exactly 5.
        bag.itemPrice = 5;
        Frames(3);
        bag.AddItem("46b7b90f-2356-42e9-9ed7-d8c3db24cc5e");
        int money = MoneyController.Instance.Money;

        Frames(10);
        // After ten frames the dialog cloud is up and the bag still holds the item.
        Assert.True(cloud.activeSelf);
        Assert.True(bag.HaveItems());
        // Clicking the cloud ends the dialog, and eight frames later the bag has been sold.
        disabler.OnPointerClick(null);
        Frames(8);
        Assert.False(bag.HaveItems());
        Assert.Equal(money + 5, MoneyController.Instance.Money);
    }

    const string BALL = "af235241-b237-455f-a35f-6913a614318b";

    /// <summary>The ball man with a throw that lets the ball go at 0.3 s, and the ball in the item catalogue.</summary>
    ThrowableBallMan BallWorld()
    {
        Create<Map>();
        // The ball prefab is inactive and carries the ball id and a Rigidbody2D, the body whose
        // velocity the test reads.
        GameObject ball = Inactive("Ball");
        ball.AddComponent<GuidForObject>().ItemGUIDString = BALL;
        ball.AddComponent<ItemBehaviour>();
        ball.AddComponent<Rigidbody2D>();
        Create<ItemsController>().itemsPrefabs = new System.Collections.Generic.List<ItemBehaviour> { ball.GetComponent<ItemBehaviour>() };
        Dog();
        GameObject man = new GameObject("BallMan");
        SkeletonAnimation skeleton = man.AddComponent<SkeletonAnimation>();
        // A one-second Throw animation with a ball event at 0.3 s, the event meant to release the
        // ball.
        skeleton.skeleton.Data.Animations.Add(new Spine.Animation("Throw", 1f, new Spine.Event(0.3f, new Spine.EventData("ball"))));
        tutorial.ballMan = man.AddComponent<ThrowableBallMan>();
        tutorial.ballMan.animation = skeleton;
        tutorial.ballManPosition = new GameObject("Hand").transform;
        // The hand position at (3, 1, 0) is where the thrown ball appears.
        tutorial.ballManPosition.position = new Vector3(3, 1, 0);
        return tutorial.ballMan;
    }

    static TutorialSceneStage BallGet()
    {
        TutorialSceneStage stage = Stage(T.BALL_GET);
        // The stage arrow carries a follow behaviour whose Target the test expects to be the
        // thrown ball.
        stage.arrow = Inactive("Arrow");
        stage.arrow.AddComponent<TutorialSceneBallFollowBehaviour>();
        return stage;
    }

    [Fact]
    public void BallGetThrowsTheBallTowards8And4()
    {
        TutorialSceneStage stage = BallGet();
        World(stage);
        BallWorld();
        Frames(6);
        // Exactly one ball is spawned. It appears at the hand with velocity (8, 4), and the arrow
        // follows it.
        ItemBehaviour ball = Assert.Single(ItemsController.Instance.GetItemsList());
        Assert.Equal(new Vector2(8, 4), ball.GetComponent<Rigidbody2D>().velocity);
        Assert.Equal(new Vector3(3, 1, 0), ball.transform.position);
        Assert.Same(ball.transform, stage.arrow.GetComponent<TutorialSceneBallFollowBehaviour>().Target);
    }

    [Fact]
    public void TheBallManStillThrowsAfterBeingHiddenAndShownAgain()
    {
        World(Stage(T.DIALOG_MAN), BallGet());
        ThrowableBallMan man = BallWorld();
        Frames(3);
        // Switching the man off and on before his stage starts must neither stop the throw nor
        // make it happen twice.
        man.gameObject.SetActive(false);
        man.gameObject.SetActive(true);
        TutorialSceneController.FinishTutorial(T.DIALOG_MAN);
        Frames(5);
        Assert.Single(ItemsController.Instance.GetItemsList());
    }

    [Fact]
    public void ThePlayerInATriggerOfTheCurrentStageMovesTheTutorialOn()
    {
        World(Stage(T.DIALOG_MAN), Stage(T.GOTO_RAGS));
        PlayerController player = Create<PlayerController>();
        Collider2D playerCollider = player.gameObject.AddComponent<BoxCollider2D>();
        TutorialSceneTrigger other = Create<TutorialSceneTrigger>();
        other.type = T.GOTO_RAGS;
        TutorialSceneTrigger trigger = Create<TutorialSceneTrigger>();
        trigger.type = T.DIALOG_MAN;
        Frames(3);
        // The player in another stage's trigger, and a non-player collider in the current stage's
        // trigger, both leave the stage running.
        other.OnTriggerEnter2D(playerCollider);
        trigger.OnTriggerEnter2D(Create<BoxCollider2D>());
        Assert.Equal(T.DIALOG_MAN, Current);
        trigger.OnTriggerEnter2D(playerCollider);
        Assert.Equal(T.GOTO_RAGS, Current);
    }

    [Fact]
    public void StartExplodeStartsWithItsHintWhenNoTntIsBuyable()
    {
        TutorialSceneStage stage = Stage(T.START_EXPLODE);
        stage.BlockUI = true;
        World(stage);
        DogBehaviour dog = Dog();
        // An empty buyable list means no TNT can be bought, which is the case the hint covers.
        Create<InventoryItemsController>().buyableItems = new AbstractItem[0];
        Frames(3);
        Assert.Equal(T.START_EXPLODE, Current);
        Assert.True(ui.tutorialText.gameObject.activeSelf);
        dog.Move(Direction.Right);
        // BlockUI keeps the dog from moving, so its state stays NOTHING, and no exception is
        // logged.
        Assert.Equal(MovementState.NOTHING, dog.state);
        Assert.DoesNotContain(Logs, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void AStageArrowGoesToTheHoleAndBackToWhereItWasPlaced()
    {
        TutorialSceneStage stage = Stage(T.DIALOG_MAN);
        stage.arrow = Inactive("Arrow");
        stage.arrow.transform.position = new Vector3(5, 3, 0);
        // A child under the arrow, which the mover must handle without an exception.
        new GameObject("Child").transform.SetParent(stage.arrow.transform);
        TutorialScreenArrowMover mover = stage.arrow.AddComponent<TutorialScreenArrowMover>();
        mover.holePosition = new Vector3(2, 0, 0);
        World(stage);
        // With the dog at the origin the arrow sits on the hole. Moving the dog to (0, 2, 0)
        // returns the arrow to (5, 3, 0).
        DogBehaviour.DOG_POS_IN_CURRENT_FRAME = Vector3.zero;
        Frames(4);
        Assert.Equal(new Vector3(2, 0, 0), stage.arrow.transform.position);
        DogBehaviour.DOG_POS_IN_CURRENT_FRAME = new Vector3(0, 2, 0);
        Frames(1);
        Assert.Equal(new Vector3(5, 3, 0), stage.arrow.transform.position);
        Assert.DoesNotContain(Logs, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void TheHandSwipeStopsWhileItsObjectIsOff()
    {
        GameObject hand = Inactive("Hand");
        SpriteRenderer sprite = Create<SpriteRenderer>();
        TutorHandSwipe swipe = hand.AddComponent<TutorHandSwipe>();
        // Wires the private sprite field by name before the hand is activated.
        Setup.Set(swipe, "_tutorHandSprite", sprite);
        hand.SetActive(true);
        Frames(5);
        hand.SetActive(false);
        // The position is taken once the hand is off, and five more frames must not move the
        // sprite.
        Vector3 at = sprite.transform.position;
        Frames(5);
        Assert.Equal(at, sprite.transform.position);
    }
}
