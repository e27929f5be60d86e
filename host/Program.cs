// The start: does the engine's part of running the game. It sets the data folder, opens the game's
// scene "Main" with the root objects that scene holds, and runs frames for the given game time
// (default 5 s), then quits. The game's own code does the rest; its log is printed.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    const float FRAME = 1f / 30f;

    public static int Main(string[] args)
    {
        float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 5f;
        Application.persistentDataPath = args.Length > 1 ? args[1] : Path.Combine(Environment.CurrentDirectory, "data");

        SceneManager.LoadScene("Main");
        new GameObject("MemoryController", typeof(MemoryController));
        // The interface: the hub with its down panel, the sounds, the back key, the pause panel and
        // its button, and the touch area that drives the dog.
        InterfaceController ui = new GameObject("InterfaceController", typeof(InterfaceController)).GetComponent<InterfaceController>();
        ui.downPanel = new GameObject("DownPanel");
        new GameObject("SoundsController", typeof(SoundsController));
        new GameObject("BackButton", typeof(BackButtonBehaviour));
        PausePanel pause = new GameObject("PausePanel", typeof(Animation), typeof(PausePanel)).GetComponent<PausePanel>();
        pause.anim = pause.GetComponent<Animation>();
        pause.pauseGO = new GameObject("Pause");
        pause.pauseGO.SetActive(false);
        pause.pauseButton = new GameObject("PauseButton", typeof(Animation), typeof(PauseButtonController)).GetComponent<PauseButtonController>();
        pause.pauseButton.animation = pause.pauseButton.GetComponent<Animation>();
        pause.pauseButton.panel = pause;
        new GameObject("Touch", typeof(TouchBehaviour), typeof(TouchInputHandler)).GetComponent<TouchBehaviour>().circle = new GameObject("Circle");
        new GameObject("DBController", typeof(DBController));
        new GameObject("LevelController", typeof(LevelController));
        // The dog's skills (rows of the hidden upgrade window) load their levels, the inventory its
        // bag and chest, once the database is ready.
        GameObject upgradeWindow = new GameObject("UpgradeWindow");
        upgradeWindow.SetActive(false);
        upgradeWindow.AddComponent<UpgradeWindow>();
        new GameObject("SleepController", typeof(SleepController));
        new GameObject("DeathContoller", typeof(DeathContoller));
        new GameObject("MoneyController", typeof(MoneyController));
        new GameObject("FoodController", typeof(FoodController)).GetComponent<FoodController>().Upgrader = Upgrader(upgradeWindow);
        new GameObject("ScareController", typeof(ScareController)).GetComponent<ScareController>().Upgrader = Upgrader(upgradeWindow);
        new GameObject("BagController", typeof(BagController)).GetComponent<BagController>().Upgrader = Upgrader(upgradeWindow);
        new GameObject("HealthController", typeof(HealthController)).GetComponent<HealthController>().Upgrader = Upgrader(upgradeWindow);
        new GameObject("LightController", typeof(LightController)).GetComponent<LightController>().Upgrader = Upgrader(upgradeWindow);
        AbstractItem[] prizes = { Prefab<CrystalsAsGoods>("Crystal", "5b1e0c57-4f0e-4a6e-9c37-2a9f7d1e8b01"),
            Prefab<CrystalsAsGoods>("Gold", "5b1e0c57-4f0e-4a6e-9c37-2a9f7d1e8b02"), Prefab<BallAsGood>("Ball", "5b1e0c57-4f0e-4a6e-9c37-2a9f7d1e8b03") };
        new GameObject("UseableItemController", typeof(UseableItemController)).GetComponent<UseableItemController>().items = prizes.Select(p => p.gameObject).ToArray();
        InventoryItemsController inventory = new GameObject("InventoryItemsController", typeof(InventoryItemsController)).GetComponent<InventoryItemsController>();
        inventory.crystalPrefab = prizes[0];
        inventory.goldPrefab = prizes[1];
        inventory.ball = prizes[2];
        // The achievements and grandma's location tasks load on OnLoad, the achievements first (a
        // saved task names one of their stages); the task's stickers wait hidden.
        AchievementsController achievements = new GameObject("AchievementsController", typeof(AchievementsController)).GetComponent<AchievementsController>();
        achievements.sticker = Hidden("AchievementSticker");
        achievements.achievements.Add(Achievement(7, "9a3f6c2e-1d4b-4e8a-b5c7-0f2d8e6a4c71", AchievementConditionTypes.LOOK_FOR_BIRD, 3, 10, 30));
        achievements.achievements.Add(Achievement(8, "9a3f6c2e-1d4b-4e8a-b5c7-0f2d8e6a4c72", AchievementConditionTypes.DOG_RUN, 100));
        TaskLocationController tasks = new GameObject("TaskLocationController", typeof(TaskLocationController)).GetComponent<TaskLocationController>();
        tasks.StickerAvailable = Hidden("StickerAvailable");
        tasks.StickerinProgress = Hidden("StickerInProgress");
        tasks.StickerCompleted = Hidden("StickerCompleted");
        typeof(TaskLocationController).GetField("_stickerFailed", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(tasks, Hidden("StickerFailed"));
        GrandmaCharacterController grandma = new GameObject("Grandma", typeof(SkeletonAnimation), typeof(GrandmaCharacterController)).GetComponent<GrandmaCharacterController>();
        grandma.anim = grandma.GetComponent<SkeletonAnimation>();

        for (float time = 0f; time < seconds && !Engine.QuitRequested; time += FRAME)
            Engine.Frame(FRAME);
        Application.Quit();
        Console.WriteLine("Ran " + Time.frameCount + " frames, " + Time.time.ToString("F1", CultureInfo.InvariantCulture) + " s of game time.");
        return 0;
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
        return prefab.AddComponent<T>();
    }

    /// <summary>An achievement prefab: one stage of the type per maxProgress given.</summary>
    static AchievementData Achievement(int number, string guid, AchievementConditionTypes type, params int[] max)
    {
        AchievementData data = Hidden("Achievement" + number).AddComponent<AchievementData>();
        data.numberInGameCenter = number;
        data.Guid = guid;
        data.conditions = max.Select(m => new AchievementCondition { type = type, maxProgress = m, overrideTask = max.Length > 1, award = new AchivementAwardEntry[0] }).ToArray();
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
        upgrader.ValuePerUpgrade = new[] { 10, 12, 14, 16, 18 };
        return upgrader;
    }
}
