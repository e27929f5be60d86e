using System;
using MiriZa.ActionGame.Controllers;
using UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Информация о одном сгенерированном квесте
/// </summary>
public class TaskQuestData
{
	/// <summary>
	/// Deadline of a started quest; MinValue until the quest is started.
	/// </summary>
	public DateTime Date;
	public bool QuestAvailableIsShow;
    public AchievementStage AchievementStageLink;
}
