/*
 * Drives the grandma character from a trigger zone: entering makes her jump when completed
 * achievements exist and speak otherwise, and leaving returns her to idle. wasTriggered records
 * whether the zone is occupied, so a wake-up from sleep or an achievement award event replays the
 * same jump-or-speak choice only while someone is inside. Entering while asleep sets the flag but
 * defers the reaction to the wake-up handler, which Awake subscribes only when DisableOnSleep is
 * set.
 */
using MiriZa.SDK.ExEvent;
using UnityEngine;

public class GrandmaAnimatorTrigger : Singleton<GrandmaAnimatorTrigger>
{
    private bool wasTriggered;

    public bool DisableOnSleep = true;

    /// <summary>
    /// Sets Instance as soon as the component object is constructed, ahead of Awake.
    /// </summary>
    public GrandmaAnimatorTrigger()
    {
        Instance = this;
    }
    protected override void Awake()
    {
        base.Awake();
        // The two moves cancel out, leaving the position where it was.
        transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z + 1);
        transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z - 1);

        if(DisableOnSleep)
        {
            SleepController.OnWakeUpStatic += SleepControllerOnOnWakeUp;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Removing a handler that was never added is a no-op, so this is harmless when
        // DisableOnSleep was off.
        SleepController.OnWakeUpStatic -= SleepControllerOnOnWakeUp;
    }

    [ExEventHandler(typeof(AchievementEvents.OnGetAwardAchievementStage))]
    public void OnAchievementFinish(AchievementEvents.OnGetAwardAchievementStage e)
    {
        // Award events that arrive while the zone is empty are ignored.
        if (!wasTriggered)
            return;

        if (GrandmaCharacterController.Instance == null)
            return;
        if (AchievementsController.instance.HaveCompletedAchievements())
        {
            GrandmaCharacterController.Instance.StartJump();
        }
        else
        {
            GrandmaCharacterController.Instance.StartSpeak();
        }
    }

    private void SleepControllerOnOnWakeUp()
    {
        if(wasTriggered)
        {
            if (GrandmaCharacterController.Instance == null)
                return;

            if (AchievementsController.instance.HaveCompletedAchievements())
            {
                GrandmaCharacterController.Instance.StartJump();
            }
            else
            {
                GrandmaCharacterController.Instance.StartSpeak();
            }
        }
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        // The flag is set before the sleep check, so entering while asleep still lets the wake-up
        // handler react later.
        wasTriggered = true;

        if (SleepController.Instance.IsSleeping)
            return;
        if (GrandmaCharacterController.Instance == null)
            return;
        if (AchievementsController.instance.HaveCompletedAchievements())
        {
            GrandmaCharacterController.Instance.StartJump();
        }
        else
        {
            GrandmaCharacterController.Instance.StartSpeak();
        }
    }

    public void OnTriggerExit2D(Collider2D other)
    {
        wasTriggered = false;

        if (GrandmaCharacterController.Instance == null)
            return;

        GrandmaCharacterController.Instance.StartIdle();
    }
}
