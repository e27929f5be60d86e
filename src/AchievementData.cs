/*
 * Inspector data for one achievement. Its conditions array is an ordered list of stages, each with
 * a type, target, award and platform id. The flags choose whether progress is set or added, and
 * whether reaching at-or-below or at-or-above the target completes a stage.
 */
using UnityEngine;
using System;

public class AchievementData : MonoBehaviour {

	public AchievementCondition[] conditions;
	public int numberInGameCenter;
	[UniqueIdentifier]
	public string Guid;
	public bool ShowAsBool;

	public bool SetInsteadOfAddProgress;
	public bool LowInsteadOfHightProgress;
}

[Serializable]
public class AchievementCondition {

	public AchievementConditionTypes type;
	public int maxProgress;
	public AchivementAwardEntry[] award;
	public bool overrideTask;
	public AbstractItem item;
	public string AndroidID;
	public bool CanGetPreviousProgress;
}

[Serializable]
public class AchivementAwardEntry {
	public AbstractItem item;
	[SerializeField]
	int count;

	/// <summary>
	/// Exposes the serialized count field, which stays private so the inspector can still edit it.
	/// </summary>
	public int countSize { get { return count; } set { count = value;} }

}
