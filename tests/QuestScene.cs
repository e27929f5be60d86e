/*
 * QuestTest is the base for achievement and grandma-task tests. It builds in code the controllers,
 * dog, grandma, prize items, achievements and award windows that the main scene holds. Tests
 * declare achievements with Ach before Start, because Scene turns each entry of specs into an
 * AchievementData. Start writes a chosen game version, optionally lets the caller change the save,
 * then resets and builds. Restart quits and rebuilds on the same saved data. Recorder turns
 * progress, stage completion and task-state events into strings for comparison, and Dispose fails
 * the test if any logged line began with "Exception".
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using komposter;
using MiriZa.SDK.ExEvent;
using Spine.Unity;
using UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the scene "Main" holds for achievements, grandma and her tasks, built in code; Start and
/// Restart run the game's start on it. The recorder sees achievement progress and task states.
/// </summary>
public abstract class QuestTest : GameTest
{
    public class Recorder : EventBehaviour
    {
        /// <summary>
        /// Entries are kept in arrival order: "type value" for progress, "complete" for a finished
        /// stage, and the new state's name for a task change.
        /// </summary>
        public readonly List<string> seen = new List<string>();

        [ExEventHandler(typeof(AchievementEvents.OnProgressAdd))]
        void OnProgressAdd(AchievementEvents.OnProgressAdd e) { seen.Add(e.type + " " + e.value); }

        [ExEventHandler(typeof(AchievementEvents.OnCompleteAchievementStage))]
        void OnCompleteAchievementStage(AchievementEvents.OnCompleteAchievementStage e) { seen.Add("complete"); }

        [ExEventHandler(typeof(TaskLocationEvents.OnTaskLocationStateChange))]
        void OnTaskLocationStateChange(TaskLocationEvents.OnTaskLocationStateChange e) { seen.Add(e.newValue.ToString()); }
    }

    /// <summary>Nothing the game ran may have logged an exception.</summary>
    public override void Dispose()
    {
        // The exception lines are gathered first and asserted only after base.Dispose, so the base
        // cleanup runs even when the assert fails.
        List<string> exceptions = Logs.FindAll(l => l.StartsWith("Exception"));
        base.Dispose();
        Xunit.Assert.Empty(exceptions);
    }

    /// <summary>
    /// Kept on the test object, so Restart rebuilds exactly the achievements that were declared
    /// before Start.
    /// </summary>
    readonly List<AchievementCondition[]> specs = new List<AchievementCondition[]>();
    protected Recorder recorder;
    protected AchievementsController achievements;
    protected TaskLocationController tasks;
    protected QuestAwardWindow award;
    protected GrandmaCharacterController grandma;
    protected DogBehaviour dog;
    protected ItemsController items;
    protected AbstractItem crystal;

    /// <summary>Achievement number n: one stage of the type per maxProgress given.</summary>
    protected AchievementCondition[] Ach(int n, AchievementConditionTypes type, params int[] max)
    {
        // One condition is made per maxProgress. AndroidID carries n as text, which Scene parses
        // back into the number. For example, Ach(7, t, 5, 10) gives two stages with max 5 and 10,
        // both with overrideTask true; a single max gives false.
        specs.Add(max.Select(m => new AchievementCondition { type = type, maxProgress = m, AndroidID = n.ToString(), overrideTask = max.Length > 1 }).ToArray());
        return specs.Last();
    }

    protected List<AchievementStage> Stages => achievements.GetStages();

    /// <summary>
    /// Single throws when no stage, or more than one, has that number.
    /// </summary>
    protected AchievementStage Stage(int n) => Stages.Single(s => s.achievementData.numberInGameCenter == n);

    protected void Start(int version = DBController.GAME_VERSION, System.Action<DBController> before = null)
    {
        // The first run only prepares the save: it writes the version and lets the before hook
        // change data in the same database, then Reset discards these objects before Scene builds
        // on that save.
        DBController db = Create<DBController>();
        Frames(1);
        DBParametrData param = db.GetParamData((int)ParametrID.GAME_VERSION);
        param.IntValue = version;
        db.AddObject(param);
        if (before != null)
            before(db);
        Engine.Reset();
        Scene();
    }

    protected void Restart()
    {
        // Quit comes before Reset so that anything the game writes on quitting is in the save the
        // rebuilt scene reads.
        Application.Quit();
        Engine.Reset();
        Scene();
    }

    static T Prefab<T>(string guid) where T : Component
    {
        GameObject go = new GameObject(typeof(T).Name);
        // The object stays inactive, so the added component acts as a template that does not start
        // on its own.
        go.SetActive(false);
        if (guid != null)
            go.AddComponent<GuidForObject>().ItemGUIDString = guid;
        return go.AddComponent<T>();
    }

    static GameObject Child(Component parent)
    {
        GameObject go = new GameObject();
        go.transform.SetParent(parent.transform);
        return go;
    }

    void Scene()
    {
        LevelController.currentLevel = 0;
        TutorialSceneController.CAN_SLEEP = true;
        // Each controller gets its own object, named after its type.
        foreach (System.Type type in new[] { typeof(DBController), typeof(LevelController), typeof(SoundsController), typeof(SleepController), typeof(EnergyController),
            typeof(Map), typeof(InterfaceController), typeof(AutoEatController), typeof(VegetableAutoSleepController), typeof(CrystalController) })
            new GameObject(type.Name, type);
        MapController.MAP_WIDTH = 12;
        MapController.MAP_HEIGTH = 20;
        Create<MultipleTrigger>().Animators = new List<KennelSticker>();
        recorder = Create<Recorder>();
        dog = Create<DogBehaviour>();
        dog.gameObject.AddComponent<PlayerController>();
        dog.gameObject.AddComponent<BoxCollider2D>();
        dog.dogAnimator.skeleton = dog.gameObject.AddComponent<SkeletonAnimation>();
        QuestDogAnalizer analizer = dog.gameObject.AddComponent<QuestDogAnalizer>();
        analizer.dogBehaviour = dog; analizer.dogTransform = dog.transform;
        analizer.DeathContoller = Create<DeathContoller>();
        grandma = Create<GrandmaCharacterController>();
        grandma.anim = grandma.gameObject.AddComponent<SkeletonAnimation>();
        grandma.idle = "Idle"; grandma.jump = "Jump"; grandma.speak = "Speak";

        // Three inactive CrystalsAsGoods prefabs, each with its own GUID string and a value of 1.
        // The first becomes the crystal, the second the gold, and the third the ball.
        AbstractItem[] prizes = Enumerable.Range(0, 3).Select(i => (AbstractItem)Prefab<CrystalsAsGoods>(i + "f8fad5b-d9cb-469f-a165-70867728950e")).ToArray();
        foreach (AbstractItem prize in prizes)
        {
            prize.icon = Sprite.Create(null, new Rect(0, 0, 2, 1), Vector2.zero, 100);
            ((CrystalsAsGoods)prize).money = 1;
        }
        InventoryItemsController inventory = Create<InventoryItemsController>();
        inventory.crystalPrefab = crystal = prizes[0]; inventory.goldPrefab = prizes[1]; inventory.ball = prizes[2];
        Create<UseableItemController>().items = prizes.Select(p => p.gameObject).ToArray();
        items = Create<ItemsController>();
        items.useableItemPrefab = Prefab<ItemBehaviour>(null);
        items.useableItemPrefab.SpriteRenderer = items.useableItemPrefab.gameObject.AddComponent<SpriteRenderer>();

        achievements = Create<AchievementsController>();
        achievements.sticker = new GameObject();
        foreach (AchievementCondition[] conditions in specs)
        {
            AchievementData data = new GameObject().AddComponent<AchievementData>();
            data.numberInGameCenter = int.Parse(conditions[0].AndroidID);
            data.Guid = "achievement-" + data.numberInGameCenter;
            data.conditions = conditions;
            foreach (AchievementCondition c in conditions)
                c.award = new[] { new AchivementAwardEntry { item = crystal, countSize = 2 } };
            achievements.achievements.Add(data);
        }

        SkeletonAnimation skeleton = Prefab<SkeletonAnimation>(null);
        skeleton.AnimationName = "In";
        // The award window sits on an inactive skeleton whose animation is "In". It has two prize
        // slots, each with an image and aspect fitter on the slot and a Text on a child.
        achievements.windowAward = award = skeleton.gameObject.AddComponent<QuestAwardWindow>();
        award.animator = skeleton;
        award.itemAwardGO = new[] { Child(award), Child(award) };
        award.itemAward = award.itemAwardGO.Select(go => go.AddComponent<Image>()).ToArray();
        award.itemAwardCount = award.itemAwardGO.Select(go => Child(go.transform).AddComponent<Text>()).ToArray();
        award.itemAwardAspect = award.itemAwardGO.Select(go => go.AddComponent<AspectRatioFitter>()).ToArray();
        // Empty arrays, so the window's loops over slots and particles run zero times.
        award.slotsToDisable = new string[0];
        award.particles = award.particlesAfterShow = new ParticleSystem[0];

        tasks = Create<TaskLocationController>();
        tasks.StickerAvailable = new GameObject(); tasks.StickerinProgress = new GameObject(); tasks.StickerCompleted = new GameObject();
        // The failed-task sticker is private, so it is written by reflection.
        typeof(TaskLocationController).GetField("_stickerFailed", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(tasks, new GameObject());
        tasks.windowAward = award;
        QuestInfoWindow info = Prefab<QuestInfoWindow>(null);
        info.taskText = info.gameObject.AddComponent<Text>();
        info.breakButton = Child(info);
        // Three frames let the objects created above run their start-up before the test continues.
        Frames(3);
    }
}
