/*
 * Owns the runtime AchievementStage objects, one current stage per configured achievement. They
 * are created on ApplicationEvents.OnLoad from saved DBAchievementData matched by Guid, or at
 * stage 0 when no save exists. Stage events feed saveStagesInNextTime, a queue written to
 * DBController on pause, quit or destroy. Completions are reported through GameCenterController,
 * and from version 2284 only for the stage tied to the current task. Claiming an award opens
 * QuestAwardWindow; paying it replaces the stage object with the next stage.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using SmartLocalization;
using System;
using MiriZa.SDK.ExEvent;

public class AchievementsController : EventBehaviour {

	/// <summary>
	/// Set in the constructor, so the controller constructed last is the one other code reaches.
	/// </summary>
	public static AchievementsController instance = null;

	public string path;
	public AchievementWindow windowInfo;
	public QuestAwardWindow windowAward;
	public GameObject sticker;

	public List<AchievementData> achievements = new List<AchievementData>();
	private List<AchievementStage> stages = new List<AchievementStage>();
	/// <summary>
	/// One record per achievement Guid. Save looks records up here, so every queued stage must have
	/// an entry; Load and FirstInit ensure this.
	/// </summary>
	private Dictionary<string, DBAchievementData> achievementsData = new Dictionary<string, DBAchievementData>();
	/// <summary>
	/// Stages waiting to be written; each handler checks Contains so a stage is queued once.
	/// </summary>
	private List<AchievementStage> saveStagesInNextTime = new List<AchievementStage>();

	bool wasLoaded = false;
	/// <summary>
	/// Static, so platform achievements are loaded and resent at most once per process, even across
	/// controller instances.
	/// </summary>
	static bool achievementsLoaded;

	public AchievementsController(){
		instance = this;
	}

	/// <summary>
	/// During the tutorial, base.Awake is skipped as well as the rest of the setup.
	/// </summary>
	protected override void Awake(){
		if ( LevelController.ISTutorialStarted() ){
			return;
		}
		base.Awake();
	}

	/// <summary>
	/// Load must run before wasLoaded is set, because Checkachievements refuses to resend until
	/// stages exist.
	/// </summary>
	[MiriZa.SDK.ExEvent.ExEventHandler(typeof(ApplicationEvents.OnLoad))]
	public void OnLoad(ApplicationEvents.OnLoad e ){
		Load();
		wasLoaded = true;
		Checkachievements();
	}


	void Callback( bool b ){
		Debug.LogError( "Callback achievement " + b );
	}

	/// <summary>
	/// Every achievement without a save (all of them on the first run) starts at stage 0 and is
	/// queued for saving.
	/// </summary>
	void FirstInit() {

		// The Where runs lazily, after each Add, so a second achievement with an already used Guid
		// is skipped rather than added twice.
		foreach ( var ach in achievements.Where(a => !achievementsData.ContainsKey(a.Guid)) ){
			saveStagesInNextTime.Add(CreateAchievementStage(ach,0));			
			achievementsData.Add(ach.Guid, new DBAchievementData(){
				progress = 0,
				achievementGuid = ach.Guid,
				level = 0,
				status = AchievementStageStatus.IN_PROGRESS,
				currentStageIndex = 0
			});
		}
	}

	/// <summary>
	/// The stage lives on a new GameObject under this controller. Callers that replace a stage must
	/// remove and destroy the old one themselves.
	/// </summary>
	AchievementStage CreateAchievementStage(AchievementData ach, int index){
		var stage = new GameObject().AddComponent<AchievementStage>();
		stage.transform.SetParent(transform);
		stage.Init(ach, index);
		stages.Add(stage);
		return stage;
	}

	AchievementStage CreateAchievementStage(AchievementData ach, int index, float progress, AchievementStageStatus completed){
		AchievementStage stage = null;
		stage = new GameObject().AddComponent<AchievementStage>();
		stage.transform.SetParent(transform);
		stage.Init(ach, index, progress, completed);
		stages.Add(stage);
		return stage;
	}

	/// <summary>
	/// Saves whose guid matches no configured achievement are skipped; achievements added later
	/// start at stage 0.
	/// </summary>
	void Load() {
		if (Singleton<DBController>.Instance.GetObjectsAny<DBAchievementData>() ){
			var saves = Singleton<DBController>.Instance.GetObjects<DBAchievementData>();		
			foreach ( var dbAchievementData in saves ){
				var achievementData = achievements.FirstOrDefault(data => data.Guid == dbAchievementData.achievementGuid);
				if (achievementData != null) {
					CreateAchievementStage(	achievementData, dbAchievementData.currentStageIndex,
						dbAchievementData.progress, dbAchievementData.status );
					// Assumes one save per Guid, since a second save with the same Guid makes Add
					// throw.
					achievementsData.Add(dbAchievementData.achievementGuid, dbAchievementData);
				}
			}
			// The sticker is only recomputed when saves exist; on a first run it keeps its scene
			// state.
			CheckCompletedSticker();
		}
		FirstInit();
	}


	/// <summary>
	/// Needs the social platform ready and saves loaded. It can also be called later, when the
	/// platform initialises after the load.
	/// </summary>
	public void Checkachievements(){
		if ( GameCenterController.socialInited&&wasLoaded && !achievementsLoaded){

			Social.LoadAchievements(SendCompletedAchievementsToGameCenter);
			achievementsLoaded = true;
		}
	}

	void SendCompletedAchievementsToGameCenter(UnityEngine.SocialPlatforms.IAchievement[] achievements){
		StartCoroutine(AndroidAchievementsResend(achievements));
	}

	void AndroidAchievementsResend(){
	}

	/// <summary>
	/// Reports every stage the player has passed that the platform does not show as completed.
	/// </summary>
	IEnumerator AndroidAchievementsResend(UnityEngine.SocialPlatforms.IAchievement[] achievements ) {
		for (int i = 0;i < stages.Count; i++) {
			// Passed stages run up to the current index, and include the current one unless it is
			// IN_PROGRESS. For example, index 2 IN_PROGRESS checks conditions 0 and 1, while index
			// 2 COMPLETED checks 0 to 2.
			for (int j = 0; j < (stages[i].status == AchievementStageStatus.IN_PROGRESS ? stages[i].indexInAchievement : stages[i].indexInAchievement + 1); j++) {
				// A stage the platform does not list yet was never reported, so it is reported now.
				var achievement = achievements.FirstOrDefault(data => data.id.Equals(stages[i].achievementData.conditions[j].AndroidID));
				if (achievement == null || !achievement.completed) {
					GameCenterController.ReportAchievement(stages[i].achievementData.conditions[j].AndroidID,Callback);
					yield return null;
				} 
			}
			// Also yields after stages 0, 5, 10 and so on, spreading the work across frames.
			if (i % 5 == 0) {
				yield return null;
			}
		}
	}

	/// <summary>
	/// Reads each incomplete platform id as a two-digit achievement number followed by a one-digit
	/// stage number, taken from the last three characters. For example, an id ending "072" gives
	/// achievement 7, stage 2. It reports the current stage if that stage is past the parsed one,
	/// or equal to it and no longer IN_PROGRESS.
	/// </summary>
	void IosAchievementsResend(UnityEngine.SocialPlatforms.IAchievement[] achievements ){
		try {
			var failed = achievements.Where(achievement => !achievement.completed);
			foreach ( var f in failed ) {
				string id = f.id;
				// A short or non-numeric id, or no matching stage (a null stage), throws; the
				// catch logs the exception and stops the remaining ids.
				int achNum = int.Parse(id.Substring (id.Length - 3,2));
				int stageNum = int.Parse(id.Substring (id.Length - 1,1));
				var stage = stages.FirstOrDefault ( ( data ) => data.achievementData.numberInGameCenter == achNum );
				if (stage.indexInAchievement == stageNum && stage.status != AchievementStageStatus.IN_PROGRESS) {
					GameCenterController.ReportAchievement(stage, Callback);
				} else if (stage.indexInAchievement > stageNum) {
					GameCenterController.ReportAchievement(stage, Callback);
				}
			}
		} catch ( Exception e ) { Debug.LogException( e ); }
	}

	/// <summary>
	/// Copies each queued stage's progress, status and index into its Guid record and passes it to
	/// AddObject, then empties the queue.
	/// </summary>
	public void Save(){
		DBAchievementData data = null;
		foreach ( var s in saveStagesInNextTime ){
			data = achievementsData[s.achievementData.Guid];
			data.progress = s.progress;
			data.status = s.status;
			data.currentStageIndex = s.indexInAchievement;
			Singleton<DBController>.Instance.AddObject( data );
		}
		saveStagesInNextTime.Clear();
	}

	/// <summary>
	/// Saves only when pausing, not on resume.
	/// </summary>
	void OnApplicationPause(bool pause) {
		if (pause) Save();
	}

	void OnApplicationQuit() {
		Save();
	}

	/// <summary>The scene is unloading (a location change): the queued stages are written.</summary>
	protected override void OnDestroy() {
		base.OnDestroy();
		Save();
	}

	/// <summary>
	/// Returns the live list; AchievementWindow reads it directly.
	/// </summary>
	public List<AchievementStage> GetStages() {
		return stages;
	}

	public void ShowWindow() {
		windowInfo.Show();
	}

	/// <summary>
	/// Queues the stage for the next Save, once.
	/// </summary>
	[MiriZa.SDK.ExEvent.ExEventHandler(typeof(AchievementEvents.OnChangeAchievementStageData))]
	public void OnChangeStage(AchievementEvents.OnChangeAchievementStageData e ){
		if ( !saveStagesInNextTime.Contains(e.stage) ){
			saveStagesInNextTime.Add(e.stage);
		}
	}

	/// <summary>
	/// The sticker and tutorial update for every completion. From version 2284, the task
	/// completion, platform report and save queue happen only for the stage linked to a STARTED
	/// current task.
	/// </summary>
	[MiriZa.SDK.ExEvent.ExEventHandler(typeof(AchievementEvents.OnCompleteAchievementStage))]
	public void OnCompleteAchievement(AchievementEvents.OnCompleteAchievementStage e ){

		CheckCompletedSticker();
		if (Singleton<IngameTutorial>.Instance != null) IngameTutorial.OnAchievementComplete();

		// The same three task checks as in AchievementStage; when any fails, the handler returns
		// before reporting.
		if (Singleton<DBController>.Instance.GetGameVersion()>=2284) {
			if ( Singleton<TaskLocationController>.Instance.GetCurrentTaskQuestData() == null
				|| Singleton<TaskLocationController>.Instance.GetCurrentTaskQuestData().AchievementStageLink != e.stage
				|| Singleton<TaskLocationController>.Instance.GetStateOfCurrentTask() != TaskLocationState.STARTED
				) {
				return;
			};
		}

		if (Singleton<DBController>.Instance.GetGameVersion()>=2284) Singleton<TaskLocationController>.Instance.CurrentTaskComplete();
		GameCenterController.ReportAchievement(e.stage, Callback);
		if ( !saveStagesInNextTime.Contains(e.stage) ) {
			saveStagesInNextTime.Add(e.stage);
		}
	}

	[MiriZa.SDK.ExEvent.ExEventHandler(typeof(AchievementEvents.OnClickGetAwardForAchievementStage))]
	public void OnClickGetAwardItem(AchievementEvents.OnClickGetAwardForAchievementStage e ){
		windowAward.Show(e.stage);
	}

	/// <summary>
	/// Does nothing unless the stage is COMPLETED, so a second claim of an AWARDED stage is
	/// ignored.
	/// </summary>
	[MiriZa.SDK.ExEvent.ExEventHandler(typeof(AchievementEvents.OnGetAwardAchievementStage))]
	public void OnClickGetAwardItem(AchievementEvents.OnGetAwardAchievementStage e ){
		if ( e.stage == null || e.stage.status != AchievementStageStatus.COMPLETED ){
			return;
		}

		// The award drops at grandma; without her the stage stays COMPLETED until it can be paid.
		if ( Singleton<GrandmaCharacterController>.Instance == null ){
			return;
		}
		// Each award entry is rolled out at grandma's 2D position.
		var vect = (Vector2)Singleton<GrandmaCharacterController>.Instance.transform.position;
		foreach ( var item in e.stage.award ){
			item.item.OnGetByRoll( item.countSize, true, vect );
		}
		MoveStageOn(e);
	}

	/// <summary>
	/// A paid stage (an achievement's, or a task's) is AWARDED and the next stage started and saved.
	/// </summary>
	public void MoveStageOn(AchievementEvents.OnGetAwardAchievementStage e){
		e.stage.status = AchievementStageStatus.AWARDED;
		if ( !saveStagesInNextTime.Contains(e.stage) ){
			saveStagesInNextTime.Add(e.stage);
		}

		// The last stage stays AWARDED for good, and the sticker is hidden only if no other stage
		// is still waiting for its award.
		if ( e.stage.indexInAchievement+1 == e.stage.achievementData.conditions.Length ) {
			if (! HaveCompletedAchievements()) {
				sticker.SetActive(false);
			}
		} else {
			// The old and new stages share one Guid record, so only the new stage needs to be
			// written and the old one leaves the queue.
			stages.Remove(e.stage);
			if ( saveStagesInNextTime.Contains(e.stage) ){
				saveStagesInNextTime.Remove(e.stage);
			}
			var newAchievementStage = CreateAchievementStage(e.stage.achievementData, e.stage.indexInAchievement + 1);
			AchievementEvents.OnStartNewStage.Call(newAchievementStage);
			// This event queues the new stage for saving through OnChangeStage.
			AchievementEvents.OnChangeAchievementStageData.Call(newAchievementStage);
			CheckCompletedSticker();
			// CreateAchievementStage has already added the new stage, so this check normally finds
			// it.
			if ( !stages.Contains(newAchievementStage) ){
				stages.Add(newAchievementStage);
			}
			// Carries the old stage's progress over into the new stage (only), when the next
			// condition allows it.
			if ( e.stage.achievementData.conditions[e.stage.indexInAchievement+1].CanGetPreviousProgress ){
				newAchievementStage.SetProgress( e.stage.progress );
				// For example, carried progress 12 against a new target of 10 completes the new
				// stage at once.
				newAchievementStage.CheckComplete();
			}
			// The old stage's progress is read above, before this Destroy call.
			Destroy(e.stage.gameObject);
		}
	}

	void CheckCompletedSticker() {
		// From version 2284 the sticker is left untouched here.
		if (Singleton<DBController>.Instance.GetGameVersion()>=2284) return;
		sticker.SetActive(HaveCompletedAchievements());
	}

	/// <summary>
	/// COMPLETED means reached but not yet awarded.
	/// </summary>
	public bool HaveCompletedAchievements() {
		return stages.Any(stage => stage.status == AchievementStageStatus.COMPLETED);
	}
}
