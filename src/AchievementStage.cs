/*
 * Runtime state of one stage of an achievement. Init binds it to a condition index and copies that
 * condition's type and target. The handlers filter progress events by type and, from game version
 * 2284, also by the current task. They then update progress and call CheckComplete, which sets
 * COMPLETED and raises the completion event. Any other change raises a change event so the stage
 * is queued for saving.
 */
using MiriZa.SDK.ExEvent;
using SmartLocalization;

using UnityEngine;

public class AchievementStage : EventBehaviour {

	public float progress { get; private set;}
	public float maxProgress { get; private set;}
	public AchievementStageStatus status;
	public AchievementData achievementData { get; private set;}
	public int indexInAchievement { get; private set;}
	public AchievementConditionTypes type { get; protected set;} 

	/// <summary>
	/// The key is built from numberInGameCenter padded to two digits. With overrideTask, the
	/// 1-based stage index is appended. For example, number 7 at index 1 gives
	/// "Achievement.Task.072", and without the override it gives "Achievement.Task.07".
	/// </summary>
	public virtual string GetTaskText(){
		string key = null;
		if ( achievementData.conditions[indexInAchievement].overrideTask ){
			string id = achievementData.numberInGameCenter.ToString();
			// Only single digits are padded: 123 stays "123".
			if ( id.Length < 2 ){
				id = "0" + id;
			}
			id+=(indexInAchievement+1).ToString();
			key = "Achievement.Task."+id;
		} else {
			string id = achievementData.numberInGameCenter.ToString();
			if ( id.Length < 2 ){
				id = "0" + id;
			}
			key = "Achievement.Task." + id;
		}
		key = LanguageManager.Instance.GetTextValue(key);
		// The localized text may contain {0}, filled with the target truncated to int.
		key = string.Format( key,(int)maxProgress);
		return key;
	}

	public virtual AchivementAwardEntry[] award{
		get{ return achievementData.conditions[indexInAchievement].award; }
	}

	/// <summary>
	/// Used for a fresh stage: progress starts at 0 and status is left unchanged.
	/// </summary>
	public void Init(AchievementData achievementData, int indexInAchievement) {
		var condition = achievementData.conditions[indexInAchievement];
		type = condition.type;
		progress = 0;
		maxProgress = condition.maxProgress;
		this.achievementData = achievementData;
		this.indexInAchievement = indexInAchievement;
	}

	/// <summary>
	/// Ignored only once the stage is AWARDED. For a COMPLETED stage, progress still changes, but
	/// CheckComplete returns early and no change event is raised.
	/// </summary>
	[MiriZa.SDK.ExEvent.ExEventHandler(typeof(AchievementEvents.OnProgressAdd))]
	public virtual void OnProgressAdd( AchievementEvents.OnProgressAdd e ){

		if ( status == AchievementStageStatus.AWARDED ){
			return;
		}

		if ( e.type == type ){

			// From game version 2284, a stage only counts progress while it is linked to the
			// current task and that task is STARTED.
			if (Singleton<DBController>.Instance.GetGameVersion()>=2284) {
				if ( Singleton<TaskLocationController>.Instance.GetCurrentTaskQuestData() == null
					|| Singleton<TaskLocationController>.Instance.GetCurrentTaskQuestData().AchievementStageLink != this
					|| Singleton<TaskLocationController>.Instance.GetStateOfCurrentTask() != TaskLocationState.STARTED
					) {
					return;
				}
		    }

			// For example, values 3 then 5 give progress 5 when set, or 8 when added.
			if ( achievementData.SetInsteadOfAddProgress ){
				progress = e.value;
			} else {
				progress += e.value;
			}
			CheckComplete();
			if ( status == AchievementStageStatus.IN_PROGRESS ){
				AchievementEvents.OnChangeAchievementStageData.Call(this);
			}
		}
	}

	/// <summary>
	/// Unlike OnProgressAdd, this acts only IN_PROGRESS. Each matching use adds 1, or sets progress
	/// to 1 in set mode.
	/// </summary>
	[MiriZa.SDK.ExEvent.ExEventHandler(typeof(AchievementEvents.OnProgressAddWithItem))]
	public virtual void OnProgressAddWithItem( AchievementEvents.OnProgressAddWithItem e ){
		if ( status != AchievementStageStatus.IN_PROGRESS ){
			return;
		}

		// The condition's item must be the same instance as the event's item.
		if ( e.type == type && e.type == AchievementConditionTypes.USE_ITEM 
			&& achievementData.conditions[indexInAchievement].item == e.item){
			
			if (Singleton<DBController>.Instance.GetGameVersion()>=2284) {
				if ( Singleton<TaskLocationController>.Instance.GetCurrentTaskQuestData() == null
					|| Singleton<TaskLocationController>.Instance.GetCurrentTaskQuestData().AchievementStageLink != this
					|| Singleton<TaskLocationController>.Instance.GetStateOfCurrentTask() != TaskLocationState.STARTED
					) {
					return;
				}
	        }

			if ( achievementData.SetInsteadOfAddProgress ){
				progress = 1;
			} else {
				progress++;
			}
			CheckComplete();
			if ( status == AchievementStageStatus.IN_PROGRESS ){
				AchievementEvents.OnChangeAchievementStageData.Call(this);
			}
		}
	}

	/// <summary>
	/// The COMPLETED guard makes the completion event fire at most once per stage object.
	/// </summary>
	public virtual void CheckComplete() {
		if ( status == AchievementStageStatus.COMPLETED ){
			return;
		}
		// In low mode, progress 15 against target 20 completes the stage. In normal mode, progress
		// 10 against target 10 completes it.
		if ( achievementData.LowInsteadOfHightProgress ){
			if ( progress <= maxProgress ){
				status = AchievementStageStatus.COMPLETED;
				AchievementEvents.OnCompleteAchievementStage.Call(this);
			}
		} else {
			if ( progress >= maxProgress ) {
				status = AchievementStageStatus.COMPLETED;
				AchievementEvents.OnCompleteAchievementStage.Call(this);
			}
		}
	}

	/// <summary>
	/// Restores a saved stage with its stored progress and status, and does not check completion.
	/// </summary>
	public void Init(AchievementData achievementData, int indexInAchievement, float progress, AchievementStageStatus status) {
		var condition = achievementData.conditions[indexInAchievement];
		type = condition.type;
		this.progress = progress;
		maxProgress = condition.maxProgress;
		this.achievementData = achievementData;
		this.status = status;
		this.indexInAchievement = indexInAchievement;

	}

	/// <summary>
	/// Does not check completion; MoveStageOn calls CheckComplete right after it.
	/// </summary>
	public void SetProgress(float f) {
		progress = f;
	}
}
