/*
 * Runs one location quest at a time. It picks an in-progress achievement stage, attaches a random
 * award, and moves the quest through WAIT_AVAILABLE, NOT_STARTED, STARTED, WAIT_AWARD and
 * COMPLETED. State, quest and deadline live in one database record, whose StringValue holds
 * "achievement:stage:award type:count"; the next issue time lives in PlayerPrefs. Init, run on
 * ApplicationEvents.OnLoad, rebuilds the quest from the record and resumes by state. Every state
 * write goes through SetStateOfTask, which re-serializes the quest, saves and raises
 * OnTaskLocationStateChange; awarding, failing and declining all end in TryStartNewTask.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MiriZa.ActionGame.Controllers;
using MiriZa.SDK.ExEvent;
using MiriZa.Utils;
using SmartLocalization;
using UI;
using UnityEngine;
using UnityEngine.UI;


public class TaskLocationController : Singleton<TaskLocationController>, ITimerSource
{
	private const string NEXT_QUEST_ISSUE_PLAYERPREF = "next_quest_issue";

	/// <summary>
	/// Minutes until the first issue when no valid stored time exists. The two delays below are the
	/// waits after a quest ends or is declined.
	/// </summary>
	private const int DELAY_BEFORE_QUEST_ISSUE = 20;
	private const int DELAY_BETWEEN_QUEST_ISSUES = 60;
	/// <summary>
	/// Minutes added to the start time to set the quest deadline when the quest moves from
	/// NOT_STARTED to STARTED.
	/// </summary>
	private const int QUEST_COMPLETE_TIME = 1073741823;
	private const int DELAY_AFTER_NONACCEPT_QUEST = 240;

	public TaskLocationData[] datas;
	/// <summary>
	/// The persisted record: IntValue is the state, StringValue the serialized quest, DateTimeValue
	/// the deadline, and BoolValue whether the available sticker should show.
	/// </summary>
	private DBParametrData currentDataParam;
	/// <summary>
	/// The quest in memory; null when GetNextTaskQuestData found no stage to offer.
	/// </summary>
	private TaskQuestData currentData;
	private bool needSave;

	public GameObject StickerAvailable;
	public GameObject StickerinProgress;
	public GameObject StickerCompleted;

    [SerializeField] GameObject _stickerFailed;
    [SerializeField] ToggleAnimation _stickerInProgressAnimation;
    [SerializeField] Text _stickerInProgressText;

	public QuestAwardWindow windowAward;
	/// <summary>
	/// When the next quest may be offered; written to PlayerPrefs as ToBinary text whenever a new
	/// time is computed.
	/// </summary>
	private DateTime _nextQuestIssue;


	/// <summary>
	/// Sets Instance at construction, so the singleton can be reached before any Unity callback
	/// runs.
	/// </summary>
	public TaskLocationController()
	{
		Singleton<TaskLocationController>.Instance = this;
	}


	public GrandmaCharacterController grandma { get { return Singleton<GrandmaCharacterController>.Instance; } }

    [ExEventHandler(typeof(ApplicationEvents.OnLoad))]
    public void OnLoad(ApplicationEvents.OnLoad e)
    {
        Init();
    }

    /// <summary>
    /// Tasks need a main level other than -1 and a database game version of at least 2284.
    /// Otherwise Init returns early and leaves the record null, so GetStateOfCurrentTask reads
    /// NOT_STARTED.
    /// </summary>
    public static bool IsTasksEnabled()
	{
		if (LevelController.currentMainLevel == -1)
			return false;
		
		return Singleton<DBController>.Instance.GetGameVersion() >= 2284;
	}

	private void Init()
	{
		if (!IsTasksEnabled())
			return;

	    grandmaForce = true;
		// Loads the saved record; a missing record is created and flagged for saving.
		currentDataParam = Singleton<DBController>.Instance.GetParamData((int) ParametrID.IDTASKLOCATION, (int) ParamSubType.None);

		if (currentDataParam == null)
		{
			currentDataParam = new DBParametrData((int) ParametrID.IDTASKLOCATION, (int) ParamSubType.None);
			needSave = true;
		}

		// A missing or unparsable stored time is replaced by now plus 20 minutes and written back,
		// so the timer restarts from a known value.
		if (!PlayerPrefs.HasKey(NEXT_QUEST_ISSUE_PLAYERPREF))
		{
			_nextQuestIssue = UnbiasedTime.Now().AddMinutes(DELAY_BEFORE_QUEST_ISSUE);
			PlayerPrefs.SetString(NEXT_QUEST_ISSUE_PLAYERPREF, _nextQuestIssue.ToBinary().ToString());
			PlayerPrefs.Save();
		}
		else
		{
			long storedBinary;
			bool success = Int64.TryParse(PlayerPrefs.GetString(NEXT_QUEST_ISSUE_PLAYERPREF), out storedBinary);
			if (success)
			{
				_nextQuestIssue = DateTime.FromBinary(storedBinary);
			}
			else
			{
				_nextQuestIssue = UnbiasedTime.Now().AddMinutes(DELAY_BEFORE_QUEST_ISSUE);
				PlayerPrefs.SetString(NEXT_QUEST_ISSUE_PLAYERPREF, _nextQuestIssue.ToBinary().ToString());
				PlayerPrefs.Save();
			}
		}
		
		// An empty StringValue means no quest was saved, so a fresh one is generated, which may be
		// null.
		if (string.IsNullOrEmpty(currentDataParam.StringValue))
		{
			currentData = GetNextTaskQuestData();
		}
		else
		{
			//TaskQuestData
			int taskQuest = int.Parse(currentDataParam.StringValue.Split(':')[0]);
			//AchievementStage
			int conditionQuest = int.Parse(currentDataParam.StringValue.Split(':')[1]);
			//AwardEntry
			TaskLocationAwardType awardId = (TaskLocationAwardType) int.Parse(currentDataParam.StringValue.Split(':')[2]);
			//countSize
			int count = int.Parse(currentDataParam.StringValue.Split(':')[3]);

			// The fields come from the text SetStateOfTask writes. For "7:1:2:3" the lookup below
			// finds the stage with numberInGameCenter 7 and indexInAchievement 1, with award type
			// 2 and count 3. int.Parse or First throws when the text or the stages don't match.
			currentData = new TaskQuestData();
			AchievementStage selected = AchievementsController.instance.GetStages()
                .First(s => s.achievementData.numberInGameCenter == taskQuest && s.indexInAchievement == conditionQuest);
			currentData.AchievementStageLink = selected;

			AchivementAwardEntry awardEntry = new AchivementAwardEntry();
			awardEntry.countSize = count;
			// An award type outside the three cases leaves item null.
			switch (awardId)
			{
				case TaskLocationAwardType.CRYSTALS:
					awardEntry.item = Singleton<InventoryItemsController>.Instance.crystalPrefab;
					break;
				case TaskLocationAwardType.GOLD:
					awardEntry.item = Singleton<InventoryItemsController>.Instance.goldPrefab;
					break;
				case TaskLocationAwardType.ROLL:
					awardEntry.item = Singleton<InventoryItemsController>.Instance.ball;
					break;
			}

			// Replaces the condition's award with the single stored entry, as GetNextTaskQuestData
			// did when the quest was made; SetStateOfTask reads it back from there.
			currentData.AchievementStageLink.achievementData.conditions[conditionQuest].award = new AchivementAwardEntry[1];
			currentData.AchievementStageLink.achievementData.conditions[conditionQuest].award[0] = awardEntry;
			currentData.Date = currentDataParam.DateTimeValue;
			currentData.QuestAvailableIsShow = currentDataParam.BoolValue;
		}

		// Resumes by the stored state. NOT_STARTED and WAIT_AVAILABLE both go through
		// MakeAvailableTask, which checks the issue time again.
		switch (GetStateOfCurrentTask())
		{
			case TaskLocationState.NOT_STARTED:
				MakeAvailableTask();
				break;
			case TaskLocationState.STARTED:
				MakeStartedTask();
				break;
			case TaskLocationState.WAIT_AWARD:
				MakeCompleteTaskProgress();
				break;
			case TaskLocationState.COMPLETED:

				// Обнуляем данные (для уверенности в состоянии спрайтов) и пытаемся выдать следующее задание (как задание было завершено, но не выдано (закрыли игру после показа ХОРОШЕЙ РАБОТЫ))
				SetStateOfTask(TaskLocationState.COMPLETED);
				TryStartNewTask(false);
				break;
			case TaskLocationState.WAIT_AVAILABLE:
				MakeAvailableTask();
				break;
		}
		grandmaForce = false;
	}

	/// <summary>
	/// Queues the record for the database's next write; called on every change.
	/// </summary>
	public void Save()
	{
		// BoolValue is refreshed from the quest before the record is handed to DBController, so
		// the stored flag matches the one in memory.
		if (needSave)
		{
			if (currentData != null)
				currentDataParam.BoolValue = currentData.QuestAvailableIsShow;
			Singleton<DBController>.Instance.AddObject(currentDataParam, false);
		}
	}

	public TaskLocationState GetStateOfCurrentTask()
	{
		if (currentDataParam == null)
			return TaskLocationState.NOT_STARTED;
		return (TaskLocationState) currentDataParam.IntValue;
	}

	private void MakeAvailableTask()
	{
		// Once the issue time has passed, the quest is offered at once; otherwise a coroutine
		// waits for the time. With no quest to give (too few stages) it stays unavailable.
		if (currentData == null)
			SetStateOfTask(TaskLocationState.WAIT_AVAILABLE);
		else if (GetLeftTime().TotalSeconds <= 0)
		{
            // The sticker shows only while the quest has not been opened or declined; ShowTask and
            // NonAcceptQuest clear QuestAvailableIsShow.
            StickerAvailable.SetActive(currentData.QuestAvailableIsShow);
            _stickerFailed.SetActive(false);
			SetStateOfTask(TaskLocationState.NOT_STARTED);
		}
		else
		{
			SetStateOfTask(TaskLocationState.WAIT_AVAILABLE);
			this.StartCoroutine(WaitNewTaskCoroutine());
		}
	}

    /// <summary>
    /// On pause the wait stops, and StopAllCoroutines stops every coroutine on this object. On
    /// resume a new wait recomputes the remaining time from UnbiasedTime.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            if (GetStateOfCurrentTask() == TaskLocationState.WAIT_AVAILABLE)
                StopAllCoroutines();
        }
        else
        {
            if (GetStateOfCurrentTask() == TaskLocationState.WAIT_AVAILABLE)
                StartCoroutine(WaitNewTaskCoroutine());
        }
    }

	private TimeSpan GetLeftTime()
	{
		return _nextQuestIssue - UnbiasedTime.Now();
	}

	/// <summary>
	/// Polls with real-time waits: every 60 seconds while more than a minute remains, then every
	/// second. With 90 seconds left it waits 60, then about thirty 1-second steps, then calls
	/// MakeAvailableTask.
	/// </summary>
	private IEnumerator WaitNewTaskCoroutine()
	{
		while (true)
		{
			TimeSpan time = GetLeftTime();
			if (time.TotalMinutes > 1)
			{
				yield return new WaitForSecondsRealtime(60);
			}
			else if (time.TotalSeconds > 0)
			{
				yield return new WaitForSecondsRealtime(1);
			}
			else
			{
				break;
			}
		}
		MakeAvailableTask();
	}

	public void MakeStartedTask()
	{
		StickerAvailable.SetActive(false);
		StickerinProgress.SetActive(true);
		SetStateOfTask(TaskLocationState.STARTED);
	}

    IEnumerator UpdateStickerInProgress()
    {
        // One waiter is reset and reused each second, and the text is updated only while the
        // animation is visible.
        var waiter = new WaitTimerYieldInstruction(1f);
        while (true)
        {
            if (_stickerInProgressAnimation.visible)
            {
                _stickerInProgressText.text = GetQuestTime();
            }
            waiter.Reset(1f);
            yield return waiter;
        }
    }
    

	/// <summary>
	/// OnGetTaskItem and CurrentTaskComplete both end here, moving to WAIT_AWARD without checking
	/// the current state.
	/// </summary>
	private void MakeCompleteTaskProgress()
	{
		StickerinProgress.SetActive(false);
		StickerCompleted.SetActive(true);
		SetStateOfTask(TaskLocationState.WAIT_AWARD);
	}

	private bool grandmaForce;
	private void SetActiveGrandma(bool value, bool force)
	{
	}

	/// <summary>
	/// Validates the state first, so an out-of-range value throws before the record changes.
	/// </summary>
	private void SetStateOfTask(TaskLocationState state)
	{
		switch (state)
		{
			case TaskLocationState.WAIT_AVAILABLE:
				SetActiveGrandma(false, grandmaForce);
				break;
			case TaskLocationState.NOT_STARTED:
				SetActiveGrandma(true, grandmaForce);
				break;
			case TaskLocationState.STARTED:
				SetActiveGrandma(true, grandmaForce);
				break;
			case TaskLocationState.WAIT_AWARD:
				SetActiveGrandma(true, grandmaForce);
				break;
			case TaskLocationState.COMPLETED:
				break;
			default:
				throw new ArgumentOutOfRangeException("state", state, null);
		}

		// Read before IntValue is overwritten, so the deadline check and the event get the
		// previous state.
		TaskLocationState oldState = GetStateOfCurrentTask();

		if (currentDataParam == null)
			currentDataParam = new DBParametrData((int) ParametrID.IDTASKLOCATION, (int) ParamSubType.None);
		currentDataParam.IntValue = (int) state;
        
        // Only the move from NOT_STARTED to STARTED sets the deadline, so resuming a STARTED quest
        // keeps the stored one.
        if (oldState == TaskLocationState.NOT_STARTED && (state == TaskLocationState.STARTED))
        {
            currentDataParam.DateTimeValue = UnbiasedTime.Now().AddMinutes(QUEST_COMPLETE_TIME);
            currentData.Date = currentDataParam.DateTimeValue;
        }
		if (currentData != null)
		{
			AchivementAwardEntry award = currentData.AchievementStageLink.achievementData.conditions[currentData.AchievementStageLink.indexInAchievement].award[0];
			// The award type is recovered by comparing the item with the three prefabs, and falls
			// back to GOLD when none match.
			TaskLocationAwardType awardTypeId = TaskLocationAwardType.GOLD;

			if (award.item == Singleton<InventoryItemsController>.Instance.crystalPrefab)
				awardTypeId = TaskLocationAwardType.CRYSTALS;

			if (award.item == Singleton<InventoryItemsController>.Instance.goldPrefab)
				awardTypeId = TaskLocationAwardType.GOLD;

			if (award.item == Singleton<InventoryItemsController>.Instance.ball)
				awardTypeId = TaskLocationAwardType.ROLL;

			// Serialized in the format Init parses. For stage 1 of achievement 7 with a gold award
			// of 150, it writes "7:1:", then GOLD's int value, then ":150".
			currentDataParam.StringValue = currentData.AchievementStageLink.achievementData.numberInGameCenter + ":" +
			                               currentData.AchievementStageLink.indexInAchievement + ":" + ((int) awardTypeId) + ":" + award.countSize;
		}
		else
			currentDataParam.StringValue = string.Empty;
		// With no quest the text is emptied, so the next Init generates a fresh one. The event is
		// raised only after the record is saved, so handlers see the new state.
		needSave = true;
		Save();
		TaskLocationEvents.OnTaskLocationStateChange.Call(oldState, state);
	}

	/// <summary>
	/// Opening a NOT_STARTED quest marks it as seen: it hides the available sticker and persists
	/// BoolValue false. WAIT_AWARD opens the award window instead of the info window.
	/// </summary>
	public void ShowTask(bool needBreakButton = false)
	{
        string state = string.Empty;
        switch (GetStateOfCurrentTask())
        {
            case TaskLocationState.NOT_STARTED:
                state = LanguageManager.Instance.GetTextValue("UI.TaskLocation.Start");
                currentData.QuestAvailableIsShow = false;
                currentDataParam.BoolValue = false;
                StickerAvailable.SetActive(false);
                needSave = true;
                Save();
				Singleton<QuestInfoWindow>.Instance.Show(needBreakButton);
				break;
            case TaskLocationState.STARTED:
                state = LanguageManager.Instance.GetTextValue("UI.TaskLocation.Continue");
				Singleton<QuestInfoWindow>.Instance.Show(needBreakButton);
				break;
            case TaskLocationState.WAIT_AWARD:
                state = LanguageManager.Instance.GetTextValue("UI.Collections.Award.Title");
				StartGetAward();
				break;
        }

		// Runs for every state, including WAIT_AWARD, which opens the award window instead.
		Singleton<QuestInfoWindow>.Instance.InitAsItems(currentData);
    }

	public void StartGetAward()
	{
		windowAward.ShowAsTask(currentData);
	}

	/// <summary>
	/// Clears the seen flag and restarts with the 240-minute delay; TryStartNewTask saves the
	/// record through SetStateOfTask.
	/// </summary>
	public void NonAcceptQuest()
	{
		currentData.QuestAvailableIsShow = false;
		currentDataParam.BoolValue = false; 
		
		needSave = true;
		TryStartNewTask(true);
	}

	public void GoToTaskLocation()
	{
	}

	public void OnGetTaskItem()
	{
		MakeCompleteTaskProgress();
	}

	public void CurrentTaskComplete()
	{
		MakeCompleteTaskProgress();
	}

	public void GetAward()
	{
		// AchievementStageLink.award is the condition award that GetNextTaskQuestData writes. Once
		// paid, the stage moves on as a paid achievement's does, so the next task can be finished.
		foreach (AchivementAwardEntry award in currentData.AchievementStageLink.award)
			award.item.OnGetByRoll(award.countSize, true, Singleton<PlayerController>.Instance.transform.position);
		// COMPLETED is written before MoveStageOn, and TryStartNewTask runs after it, so the next
		// quest is picked from the stages as they stand after the award.
		StickerCompleted.SetActive(false);
		SetStateOfTask(TaskLocationState.COMPLETED);
		AchievementsController.instance.MoveStageOn(new AchievementEvents.OnGetAwardAchievementStage(currentData.AchievementStageLink));

		TryStartNewTask(false);
	}

	public void QuestFailed()
    {
        StickerinProgress.SetActive(false);

        TryStartNewTask(false);
    }

    /// <summary>
    /// Picks new data, which may be null, sets the next issue time 60 or 240 minutes ahead and
    /// stores it, then records NOT_STARTED with the new quest. MakeAvailableTask then finds the
    /// issue time in the future and moves on to WAIT_AVAILABLE, starting the wait coroutine only
    /// when a quest exists. After GetAward, handlers therefore see COMPLETED to NOT_STARTED, then
    /// NOT_STARTED to WAIT_AVAILABLE.
    /// </summary>
    private void TryStartNewTask(bool isNonAccept)
	{
	    currentData = GetNextTaskQuestData();
        _nextQuestIssue = UnbiasedTime.Now().AddMinutes(isNonAccept ? DELAY_AFTER_NONACCEPT_QUEST : DELAY_BETWEEN_QUEST_ISSUES);
        PlayerPrefs.SetString(NEXT_QUEST_ISSUE_PLAYERPREF, _nextQuestIssue.ToBinary().ToString());
        PlayerPrefs.Save();
        SetStateOfTask(TaskLocationState.NOT_STARTED);
		MakeAvailableTask();
		if (GetStateOfCurrentTask() == TaskLocationState.COMPLETED)
			SetActiveGrandma(false, grandmaForce);
	}

    public string GetTime()
    {
        return GetTime(GetLeftTime());
    }

    /// <summary>
    /// Time left until the quest deadline, where GetTime() counts down to the next issue.
    /// </summary>
    public string GetQuestTime()
    {
        return GetTime((currentData.Date - UnbiasedTime.Now()));
    }

    /// <summary>
    /// Formats as [h:][mm:]ss and omits zero leading parts; 3725 seconds gives "1:02:05", 3605 gives
    /// "1:00:05" and 45 gives "45".
    /// Negative spans clamp to zero.
    /// </summary>
    string GetTime(TimeSpan timeSpan)
    {
        // Truncated to whole seconds before clamping, so both 0.9 s and -2.5 s print "00".
        float seconds = (int)timeSpan.TotalSeconds;
        if (seconds < 0)
            seconds = 0;

        int minutes = (int)seconds / 60;
        if (minutes != 0)
            seconds %= 60;

        int hours = minutes / 60;
        if (hours != 0)
            minutes %= 60;

        string ss = seconds.ToString();
        string ms = minutes.ToString();

        if (ss.Length < 2)
            ss = "0" + ss;
        if (ms.Length < 2)
            ms = "0" + minutes;

        return (hours == 0 ? string.Empty : hours + ":") + (hours == 0 && minutes == 0 ? string.Empty : ms + ":") + ss;
    }


    /// <summary>
    /// New quests start unseen, with QuestAvailableIsShow true and Date at MinValue until STARTED
    /// sets a deadline.
    /// </summary>
    private TaskQuestData GetNextTaskQuestData()
	{
		TaskQuestData dataQuest = new TaskQuestData();

		dataQuest.Date = DateTime.MinValue;
		
		dataQuest.QuestAvailableIsShow = true;

        // Works on a copy, so the removals below leave the controller's stages alone. Each removal
        // drops only the first stage of its achievement, and a missing one (null) removes nothing.
        List<AchievementStage> list = AchievementsController.instance.GetStages().ToList();

		//only 3step id 21
		list.Remove(list.FirstOrDefault(st => st.achievementData.numberInGameCenter == (int) AchievementID.MASSTEP));

		//only testDrive step id 19
		list.Remove(list.FirstOrDefault(st => st.achievementData.numberInGameCenter == (int) AchievementID.MEGASTARTGETFIRSTTIME));
		
		//only pinetka step id 11
		list.Remove(list.FirstOrDefault(st => st.achievementData.numberInGameCenter == (int) AchievementID.FIRSTROADONPINETKA));

		//only CargoStep id 20
		list.Remove(list.FirstOrDefault(st => st.achievementData.numberInGameCenter == (int)AchievementID.CARGO_RECEIVED));
		
		// Find needed quest
        bool searching = true;
        IEnumerable<AchievementStage> candidates = new List<AchievementStage>();
        int indexInAchievement = 0;
        while (searching)
        {
            
            // Stages in progress are pooled from index 0 upward until the pool holds at least two;
            // null when even indices 0–2 together give fewer.
            candidates =  candidates.Concat(list.Where(s => s.indexInAchievement == indexInAchievement && s.status == AchievementStageStatus.IN_PROGRESS)).ToList();
            // Example: one in-progress stage at index 0 and two at index 1 give a pool of three on
            // the second pass, and Utility.Random picks one of them.
            if (candidates.Count() > 1)//at least 2 tasks that can be selected
            {
                dataQuest.AchievementStageLink = Utility.Random(candidates);
                searching = false;
            }
            else
            {
                indexInAchievement++;
                if (indexInAchievement > 2)
                    return null;
            }
        }

        AchivementAwardEntry awardEntry = new AchivementAwardEntry();
		//award type
		int typeAward = UnityEngine.Random.Range(0, 3);
		if (typeAward == (int) TaskLocationAwardType.CRYSTALS)
		{
			awardEntry.item = Singleton<InventoryItemsController>.Instance.crystalPrefab;
            awardEntry.countSize = UnityEngine.Random.Range(1, 4);

		}
		if (typeAward == (int) TaskLocationAwardType.GOLD)
		{
			awardEntry.item = Singleton<InventoryItemsController>.Instance.goldPrefab;
			awardEntry.countSize = UnityEngine.Random.Range(5, 31)*10;
		}
		if (typeAward == (int) TaskLocationAwardType.ROLL)
		{
			awardEntry.item = Singleton<InventoryItemsController>.Instance.ball;
            awardEntry.countSize = UnityEngine.Random.Range(1, 3);
        }
		// The award is written into the condition the chosen stage points to, replacing that
		// condition's previous award array.
		dataQuest.AchievementStageLink.achievementData.conditions[dataQuest.AchievementStageLink.indexInAchievement].award = new AchivementAwardEntry[1];
		dataQuest.AchievementStageLink.achievementData.conditions[dataQuest.AchievementStageLink.indexInAchievement].award[0] = awardEntry;

        return dataQuest;
    }


	public TaskQuestData GetCurrentTaskQuestData()
	{
		return currentData;
	}
}
