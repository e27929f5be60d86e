/*
 * Stage subclass whose empty OnProgressAdd override means plain progress events never advance it.
 */
using UnityEngine;

using SmartLocalization;
using MiriZa.SDK.ExEvent;

public class AchievementLowEnergyStage : AchievementStage {

	public float minEnergyPercent;

	public override void OnProgressAdd( AchievementEvents.OnProgressAdd e ){
	}
}
