/*
 * When a collider with a PlayerController enters, reports COME_TO_HOME_WITH_LOW_ENERGY progress
 * with the current energy percentage as the value. A stage using set and low modes completes when
 * that value is at or below its target.
 */
using UnityEngine;

using SmartLocalization;

public class ComeHomeLowEnergyTrigger : Singleton<ComeHomeLowEnergyTrigger> {
	public ComeHomeLowEnergyTrigger() {
		Instance = this;
	}

	public void OnTriggerEnter2D( Collider2D coll ) {
		PlayerController pc = coll.gameObject.GetComponent<PlayerController>();
		if ( pc != null ) {
			AchievementEvents.OnProgressAdd.Call(AchievementConditionTypes.COME_TO_HOME_WITH_LOW_ENERGY, Singleton<EnergyController>.Instance.GetPercentValue() );
		}
	}
}
