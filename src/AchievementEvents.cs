/*
 * Event types dispatched through the ExEvent SDK. Each is a sealed BaseEvent with a read-only
 * payload and a static Call that builds the event and passes it to InternalCall. Progress events
 * feed the AchievementStage handlers. Stages raise the completion and change events, which
 * AchievementsController uses for reporting and its save queue. The award events drive the award
 * window and the move to the next stage. The last two events tell AchievementWindow to rebind its
 * panels.
 */
using MiriZa.SDK.ExEvent;

using UnityEngine;

public class AchievementEvents {

	public sealed class OnProgressAdd : BaseEvent {
		/// <summary>
		/// Whether value is added to the stage's progress or replaces it depends on the
		/// achievement's SetInsteadOfAddProgress flag.
		/// </summary>
		public OnProgressAdd( AchievementConditionTypes type ,float value ){
			this.type = type;
			this.value = value;
		}

		public AchievementConditionTypes type { get; private set; }
		public float value { get; private set; }

		public static void Call( AchievementConditionTypes type, float value ) {
			InternalCall(new OnProgressAdd( type, value ));
		}
	}

	public sealed class OnProgressAddWithItem : BaseEvent {
		public OnProgressAddWithItem( AchievementConditionTypes type ,AbstractItem item ){
			this.type = type;
			this.item = item;
		}

		public AchievementConditionTypes type { get; private set; }
		public AbstractItem item { get; private set; }

		public static void Call( AchievementConditionTypes type, AbstractItem item ) {
			// Logs every call before dispatching, including calls that no stage matches.
			Debug.Log( "Call add progress " + type + " " + item );
			InternalCall(new OnProgressAddWithItem( type, item) );
		}
	}

	/// <summary>
	/// Raised by AchievementStage.CheckComplete once a stage's status becomes COMPLETED.
	/// </summary>
	public sealed class OnCompleteAchievementStage : BaseEvent {
		public OnCompleteAchievementStage( AchievementStage stage ){
			this.stage = stage;
		}

		public AchievementStage stage { get; private set; }

		public static void Call( AchievementStage stage ) {
			InternalCall(new OnCompleteAchievementStage( stage ));
		}
	}

	/// <summary>
	/// Handled by AchievementsController.OnChangeStage, which queues the stage for the next Save.
	/// </summary>
	public sealed class OnChangeAchievementStageData : BaseEvent {
		public OnChangeAchievementStageData( AchievementStage stage ){
			this.stage = stage;
		}

		public AchievementStage stage { get; private set; }

		public static void Call( AchievementStage stage ) {
			InternalCall(new OnChangeAchievementStageData( stage ));
		}
	}

	/// <summary>
	/// Handled by AchievementsController, which shows the award window for the stage.
	/// </summary>
	public sealed class OnClickGetAwardForAchievementStage : BaseEvent {
		public OnClickGetAwardForAchievementStage( AchievementStage stage ){
			this.stage = stage;
		}

		public AchievementStage stage { get; private set; }

		public static void Call( AchievementStage stage ) {
			InternalCall(new OnClickGetAwardForAchievementStage( stage ));
		}
	}

	/// <summary>
	/// Pays out the stage's award and advances the achievement, but only for a COMPLETED stage.
	/// </summary>
	public sealed class OnGetAwardAchievementStage : BaseEvent {
		public OnGetAwardAchievementStage( AchievementStage stage ){
			this.stage = stage;
		}

		public AchievementStage stage { get; private set; }

		public static void Call( AchievementStage stage ) {
			InternalCall(new OnGetAwardAchievementStage( stage ));
		}
	}

	/// <summary>
	/// Raised by MoveStageOn for the newly created stage object, after the previous one is removed
	/// from the stage list.
	/// </summary>
	public sealed class OnStartNewStage : BaseEvent {
		public OnStartNewStage( AchievementStage stage ){
			this.stage = stage;
		}

		public AchievementStage stage { get; private set; }

		public static void Call( AchievementStage stage ) {
			InternalCall(new OnStartNewStage( stage ));
		}
	}

	/// <summary>
	/// Lets AchievementWindow refresh the panel of the given achievement.
	/// </summary>
	public sealed class OnCloseAwardWindow : BaseEvent {
		public OnCloseAwardWindow( AchievementData achievement ){
			this.achievement = achievement;
		}

		public AchievementData achievement { get; private set; }

		public static void Call( AchievementData achievement ) {
			InternalCall(new OnCloseAwardWindow( achievement ));
		}
	}
}
