/*
 * Tests for the location task cycle run by TaskLocationController. A task waits until a time kept
 * as a binary DateTime under the "next_quest_issue" player preference, is then offered, accepted,
 * completed through achievement progress and paid through the award window, and its state and
 * description are saved in a parameter record. Tests move that time into the past and restart to
 * skip the wait, and read the task back through Task, which uses the same colon-separated form as
 * the saved string.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class TaskLocationTests : QuestTest
{
    const string NEXT = "next_quest_issue";

    /// <summary>
    /// Minutes from now until the next issue, parsed from the stored binary DateTime; negative once
    /// that time has passed.
    /// </summary>
    double MinutesToNext => (DateTime.FromBinary(long.Parse(PlayerPrefs.GetString(NEXT))) - DateTime.Now).TotalMinutes;

    DBParametrData Saved => Singleton<DBController>.Instance.GetParamData((int)ParametrID.IDTASKLOCATION);

    /// <summary>The current task as written: "achievement:stage:award type:count".</summary>
    string Task()
    {
        AchievementStage stage = tasks.GetCurrentTaskQuestData().AchievementStageLink;
        AbstractItem item = stage.award[0].item;
        InventoryItemsController inventory = Singleton<InventoryItemsController>.Instance;
        // The award type is 0 for the crystal prefab, 1 for gold and 2 for anything else, so
        // "7:0:0:3" reads achievement 7, stage index 0, crystals, count 3.
        return stage.achievementData.numberInGameCenter + ":" + stage.indexInAchievement + ":" + (item == inventory.crystalPrefab ? 0 : item == inventory.goldPrefab ? 1 : 2) + ":" + stage.award[0].countSize;
    }

    [Fact]
    public void TaskGoesFromWaitingToAwardedAndIsSavedOnTheWay()
    {
        Ach(7, AchievementConditionTypes.LOOK_FOR_BIRD, 3, 5);
        Ach(8, AchievementConditionTypes.DOG_RUN, 10);
        Start();
        Assert.Equal(TaskLocationState.WAIT_AVAILABLE, tasks.GetStateOfCurrentTask());
        // A new task waits about 20 minutes, and its description is saved at once.
        Assert.InRange(MinutesToNext, 19.9, 20);
        string task = Task();
        Assert.Equal(task, Saved.StringValue);

        // Setting the issue time one minute in the past and restarting ends the wait without
        // changing the task.
        PlayerPrefs.SetString(NEXT, DateTime.Now.AddMinutes(-1).ToBinary().ToString());
        Restart();
        Assert.Equal(TaskLocationState.NOT_STARTED, tasks.GetStateOfCurrentTask());
        Assert.Equal(task, Task());
        tasks.ShowTask();
        Singleton<UI.QuestInfoWindow>.Instance.Accept();
        Assert.Equal(TaskLocationState.STARTED, tasks.GetStateOfCurrentTask());
        AchievementStage stage = tasks.GetCurrentTaskQuestData().AchievementStageLink;
        // Adding the stage's full progress completes it, and WAIT_AWARD is saved as the record's
        // int value.
        AchievementEvents.OnProgressAdd.Call(stage.type, stage.maxProgress);
        Assert.Equal((int)TaskLocationState.WAIT_AWARD, Saved.IntValue);

        // After a restart the task still waits for its award, with the completed sticker shown.
        Restart();
        Assert.Equal(TaskLocationState.WAIT_AWARD, tasks.GetStateOfCurrentTask());
        Assert.True(tasks.StickerCompleted.activeSelf);
        Assert.Equal(AchievementStageStatus.COMPLETED, tasks.GetCurrentTaskQuestData().AchievementStageLink.status);
        tasks.ShowTask();
        // Twelve frames let the award window finish opening before OK is pressed.
        Frames(12);
        award.OKButton();
        // Collecting leaves COMPLETED, NOT_STARTED and WAIT_AVAILABLE as the recorder's last three
        // states, and the next wait is about 60 minutes.
        Assert.Equal(new[] { "COMPLETED", "NOT_STARTED", "WAIT_AVAILABLE" }, recorder.seen.Skip(recorder.seen.Count - 3));
        Assert.InRange(MinutesToNext, 59.9, 60);
        Assert.DoesNotContain(Logs, l => l.StartsWith("Error: ItemsController"));
    }

    [Fact]
    public void TimeIsShownAsHoursMinutesSeconds()
    {
        Start();
        // GetTime is private, so it is reached through reflection.
        MethodInfo time = typeof(TaskLocationController).GetMethod("GetTime", BindingFlags.Instance | BindingFlags.NonPublic);
        // 3725 s is 1 h 2 min 5 s, giving "1:02:05"; under an hour only minutes and seconds show,
        // as "05:07" for 307 s; under a minute only seconds; a negative span gives "00".
        Assert.Equal(new object[] { "1:02:05", "1:00:05", "05:07", "45", "00" },
            new[] { 3725, 3605, 307, 45, -3 }.Select(s => time.Invoke(tasks, new object[] { TimeSpan.FromSeconds(s) })));
    }

    [Fact]
    public void RewardWindowShowsTheTaskAwardAndPaysItOnce()
    {
        Ach(7, AchievementConditionTypes.LOOK_FOR_BIRD, 3, 5);
        Ach(8, AchievementConditionTypes.DOG_RUN, 10);
        // The saved record describes achievement 7, stage index 0, 3 crystals.
        Start(DBController.GAME_VERSION, db => db.AddObject(new DBParametrData((int)ParametrID.IDTASKLOCATION) { IntValue = 2, StringValue = "7:0:0:3" }));
        tasks.ShowTask();
        Assert.Equal(new[] { true, false }, award.itemAwardGO.Select(go => go.activeSelf));
        Assert.Equal("3", award.itemAwardCount[0].text);
        Frames(12);
        award.OKButton();
        // The second OK press pays nothing more: the parameter with id 100 ends at 3 and COMPLETED
        // is recorded once.
        award.OKButton();
        Frames(12);
        Assert.False(award.gameObject.activeSelf);
        Assert.Equal(3, Singleton<DBController>.Instance.GetParamData(100).IntValue);
        Assert.Single(recorder.seen, "COMPLETED");
    }

    [Fact]
    public void APickLeavesTheStagesAndPoolsIndicesUntilTwo()
    {
        Ach(7, AchievementConditionTypes.LOOK_FOR_BIRD, 3, 5);
        Ach(8, AchievementConditionTypes.DOG_RUN, 10, 20);
        Ach(9, AchievementConditionTypes.DOG_FALL, 10, 20);
        Ach(21, AchievementConditionTypes.DOG_FALL, 10);
        Start(DBController.GAME_VERSION, db =>
        {
            db.AddObject(new DBAchievementData { achievementGuid = "achievement-8", currentStageIndex = 1 });
            db.AddObject(new DBAchievementData { achievementGuid = "achievement-9", currentStageIndex = 1 });
        });
        // Forty rejections only ever pick achievements 7, 8 and 9, never 21, and picking leaves
        // all four stages in place.
        Assert.Equal(new[] { 7, 8, 9 }, Enumerable.Range(0, 40).Select(i =>
        {
            tasks.NonAcceptQuest();
            return tasks.GetCurrentTaskQuestData().AchievementStageLink.achievementData.numberInGameCenter;
        }).Distinct().OrderBy(n => n));
        Assert.Equal(4, Stages.Count);
        // After the rejections the next issue is about 240 minutes away.
        Assert.InRange(MinutesToNext, 239.9, 240);
    }

    [Fact]
    public void APaidTaskMovesItsStageOnAndTheNextTaskCanBeFinished()
    {
        Ach(7, AchievementConditionTypes.LOOK_FOR_BIRD, 3, 5);
        Ach(8, AchievementConditionTypes.DOG_RUN, 100);
        Ach(9, AchievementConditionTypes.DOG_FALL, 100);
        Start(DBController.GAME_VERSION, db =>
        {
            db.AddObject(new DBParametrData((int)ParametrID.IDTASKLOCATION) { IntValue = 2, StringValue = "7:0:0:3" });
            db.AddObject(new DBAchievementData { achievementGuid = "achievement-9", progress = 268, status = AchievementStageStatus.COMPLETED });
        });
        tasks.ShowTask();
        Frames(12);
        award.OKButton();
        Assert.Equal(3, items.useableItemsBehaviour.Count());
        // Achievement 9 is already completed, so twenty rejections never offer it.
        Assert.DoesNotContain(9, Enumerable.Range(0, 20).Select(i =>
        {
            tasks.NonAcceptQuest();
            return tasks.GetCurrentTaskQuestData().AchievementStageLink.achievementData.numberInGameCenter;
        }));

        PlayerPrefs.SetString(NEXT, DateTime.Now.AddMinutes(-1).ToBinary().ToString());
        Restart();
        // After the restart achievement 7 has moved to stage index 1, while 8 stays at 0 and 9
        // stays completed.
        Assert.Equal(new[] { "1 IN_PROGRESS", "0 IN_PROGRESS", "0 COMPLETED" }, new[] { 7, 8, 9 }.Select(n => Stage(n).indexInAchievement + " " + Stage(n).status));
        tasks.ShowTask();
        Singleton<UI.QuestInfoWindow>.Instance.Accept();
        AchievementStage stage = tasks.GetCurrentTaskQuestData().AchievementStageLink;
        // The newly offered task still completes and reaches WAIT_AWARD.
        AchievementEvents.OnProgressAdd.Call(stage.type, stage.maxProgress);
        Assert.Equal(TaskLocationState.WAIT_AWARD, tasks.GetStateOfCurrentTask());
    }
}
