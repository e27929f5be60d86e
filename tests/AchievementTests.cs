/*
 * Exercises achievements through their events and checks stage status, payouts, saving and
 * platform reporting, all on the quest scene that QuestTest's helpers set up. Each test declares
 * achievements with Ach, giving an id, a condition and then one target per stage, as the
 * assertions bear out. It starts at a given game version and feeds progress through
 * AchievementEvents.OnProgressAdd. It then reads stages back through Stage and the crystal count,
 * and Restart lets a test compare saved stage state with what it set before.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AchievementTests : QuestTest
{
    const AchievementConditionTypes BIRD = AchievementConditionTypes.LOOK_FOR_BIRD;

    /// <summary>
    /// Counts entries in items.useableItemsBehaviour, which the tests read as the number of
    /// crystals that awards have paid out.
    /// </summary>
    int Crystals => items.useableItemsBehaviour.Count();

    [Fact]
    public void StageCompletesPaysItsAwardStartsTheNextAndIsSaved()
    {
        // Three stages with targets of 3, 5 and 8 birds; three single additions reach the first
        // target exactly.
        Ach(7, BIRD, 3, 5, 8);
        Start(2256);
        for (int i = 0; i < 3; i++)
            AchievementEvents.OnProgressAdd.Call(BIRD, 1);
        AchievementStage stage = Stage(7);
        Assert.Equal(AchievementStageStatus.COMPLETED, stage.status);
        // A fourth addition after completion must not raise completion again: recorder.seen holds
        // exactly one "complete".
        AchievementEvents.OnProgressAdd.Call(BIRD, 1);
        Assert.Single(recorder.seen, "complete");

        AchievementEvents.OnClickGetAwardForAchievementStage.Call(stage);
        // The award is confirmed through award.OKButton after twelve frames; the stage is then
        // AWARDED, two crystals are paid and achievement 7 has moved to entry 1.
        Frames(12);
        award.OKButton();
        Assert.Equal(AchievementStageStatus.AWARDED, stage.status);
        Assert.Equal(2, Crystals);
        Assert.Equal(1, Stage(7).indexInAchievement);
        // Two birds toward the second target is the progress that the restart below must keep.
        AchievementEvents.OnProgressAdd.Call(BIRD, 2);

        // Achievement 8 is declared before the restart, so it shows up at index 0 while
        // achievement 7 keeps index 1 and progress 2.
        Ach(8, AchievementConditionTypes.DOG_RUN, 100);
        Restart();
        Assert.Equal(new object[] { 1, 2f }, new object[] { Stage(7).indexInAchievement, Stage(7).progress });
        Assert.Equal(0, Stage(8).indexInAchievement);
    }

    [Fact]
    public void AwardNeedsGrandmaAndCarriesProgressToTheNextStageOnly()
    {
        // Targets of 3 and 5, with the second stage allowed to start from the progress already
        // made; achievement 8 counts the same birds toward 10.
        Ach(7, BIRD, 3, 5)[1].CanGetPreviousProgress = true;
        Ach(8, BIRD, 10);
        Start(2256);
        AchievementEvents.OnProgressAdd.Call(BIRD, 4);
        AchievementStage stage = Stage(7);
        // With the grandma character gone, the award call leaves the stage COMPLETED and unpaid.
        Object.Destroy(grandma.gameObject);
        AchievementEvents.OnGetAwardAchievementStage.Call(stage);
        Assert.Equal(AchievementStageStatus.COMPLETED, stage.status);

        Create<GrandmaCharacterController>();
        // Called twice on the same stage, yet only two crystals are paid in total; stage 7 then
        // reads 4, the count carried into its second entry, and achievement 8 keeps its own 4.
        AchievementEvents.OnGetAwardAchievementStage.Call(stage);
        AchievementEvents.OnGetAwardAchievementStage.Call(stage);
        Assert.Equal(2, Crystals);
        Assert.Equal(new[] { 4f, 4f }, new[] { Stage(7).progress, Stage(8).progress });
    }

    [Fact]
    public void CompletedStagesThePlatformDoesNotListAreReported()
    {
        // Stage 7 is completed, awarded, and then completed again at its second target before the
        // platform is marked ready.
        Ach(7, BIRD, 3, 5);
        Start(2256);
        AchievementEvents.OnProgressAdd.Call(BIRD, 3);
        AchievementEvents.OnGetAwardAchievementStage.Call(Stage(7));
        AchievementEvents.OnProgressAdd.Call(BIRD, 5);
        // With socialInited set, Checkachievements reports to the platform; here the callback
        // answers False, and the test expects that error line in Logs.
        GameCenterController.socialInited = true;
        achievements.Checkachievements();
        Frames(3);
        Assert.Contains("Error: Callback achievement False", Logs);
    }

    [Fact]
    public void FromVersion2284OnlyAStartedTaskStageProgresses()
    {
        Ach(7, BIRD, 3);
        // Starting at the current version with next_quest_issue set to now keeps the task in
        // WAIT_AVAILABLE, so no task stage has started and the 5 birds are not counted.
        Start(DBController.GAME_VERSION, db => PlayerPrefs.SetString("next_quest_issue", System.DateTime.Now.ToBinary().ToString()));
        AchievementEvents.OnProgressAdd.Call(BIRD, 5);
        Assert.Equal(0f, Stage(7).progress);
        Assert.Equal(TaskLocationState.WAIT_AVAILABLE, tasks.GetStateOfCurrentTask());
    }

    [Fact]
    public void WindowListsOnePanelPerAchievementButFacebookOnesWithTheirTaskText()
    {
        Ach(7, BIRD, 3, 5, 8);
        Ach(8, AchievementConditionTypes.DOG_RUN, 100);
        Ach(9, AchievementConditionTypes.FBLOGIN, 1, 2);
        Start(2256);
        Create<LightController>().mainShadow = new GameObject();
        // Built inactive, as the scene holds it, so nothing on the window runs before the fields
        // below are set.
        GameObject go = new GameObject("AchievementWindow");
        go.SetActive(false);
        AchievementWindow window = achievements.windowInfo = go.AddComponent<AchievementWindow>();
        window.ScrollRect = go.AddComponent<ScrollRect>();
        window.scaler = go.AddComponent<CanvasScaler>();
        window.panelsParent = new GameObject().transform;
        AchievementWindowPanel panel = window.panelPrefab = new GameObject().AddComponent<AchievementWindowPanel>();
        panel.taskText = panel.gameObject.AddComponent<Text>();
        panel.progressText = new GameObject().AddComponent<Text>();
        panel.progressBar = panel.gameObject.AddComponent<Slider>();
        panel.awardButton = new GameObject();

        // Only two panels appear: the FBLOGIN achievement gets none, and each panel shows the text
        // of its achievement's current stage.
        achievements.ShowWindow();
        Assert.Equal(new[] { "Watch 3 birds in the sky", "Run 100 m" },
            Enumerable.Range(0, window.panelsParent.childCount).Select(i => window.panelsParent.GetChild(i).GetComponent<AchievementWindowPanel>().taskText.text));
        // A separate stage set to entry 2 of achievement 7 gives the text for its third target, 8.
        AchievementStage third = new GameObject().AddComponent<AchievementStage>();
        third.Init(Stage(7).achievementData, 2);
        Assert.Equal("Watch 8 birds in the sky", third.GetTaskText());

        // One login event completes the first FBLOGIN stage, so the award moves it on to entry 1.
        AchievementEvents.OnProgressAdd.Call(AchievementConditionTypes.FBLOGIN, 1);
        AchievementEvents.OnGetAwardAchievementStage.Call(Stage(9));
        Assert.Equal(1, Stage(9).indexInAchievement);
    }
}
