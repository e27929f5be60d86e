/*
 * Tracks, in static flags shared by every instance, whether something stays inside this 2D trigger
 * for a full minute. Entering starts a 60-second timer that sets minuteWaited, and leaving or
 * disabling stops the timer and clears triggered. A PEE_ON_TREE progress event clears minuteWaited
 * and restarts the timer while still inside, so each minute is counted afresh.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Engine;
using MiriZa.SDK.ExEvent;
using UnityEngine;

public class QuestBushTrigger : EventBehaviour
{
    public static bool minuteWaited;
    public static bool triggered;

    public virtual void OnTriggerEnter2D(Collider2D other)
    {
        triggered = true;
        StartCoroutine(WaitMinuteCoroutine());
    }

    public virtual void OnTriggerExit2D(Collider2D other)
    {
        triggered = false;
        StopAllCoroutines();
    }

    void OnDisable()
    {
        triggered = false;
        StopAllCoroutines();
        minuteWaited = false;
    }

    [ExEventHandler(typeof(AchievementEvents.OnProgressAdd))]
    public void StopTimer(AchievementEvents.OnProgressAdd e)
    {
        if (e!=null && e.type == AchievementConditionTypes.PEE_ON_TREE)
        {
            minuteWaited = false;
            StopAllCoroutines();
            if (triggered)
                StartCoroutine(WaitMinuteCoroutine());
        }
    }

    IEnumerator WaitMinuteCoroutine()
    {
        yield return new WaitForSeconds(60);
        minuteWaited = true;
    }
}
