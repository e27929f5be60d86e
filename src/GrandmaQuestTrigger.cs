/*
 * Shows an achievement progress bar, reset to zero, while something is inside the zone, the dog's
 * movement state is NOTHING and no sleep is in progress. Entering subscribes to the dog's state
 * changes; leaving unsubscribes and hides the bar. In between, a state other than NOTHING hides
 * the bar and a return to NOTHING shows it again. A wake-up from sleep reopens the bar under the
 * same conditions while the zone is still occupied.
 */
using UnityEngine;

public class GrandmaQuestTrigger : Singleton<GrandmaQuestTrigger>
{
    public ProgressBarController progressBarAchievement;

    private bool wasTriggered;

    public GrandmaQuestTrigger()
    {
        Instance = this;
    }

    private void Awake()
    {
        SleepController.OnWakeUpStatic += SleepControllerOnOnWakeUp;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        SleepController.OnWakeUpStatic -= SleepControllerOnOnWakeUp;
    }

    private void SleepControllerOnOnWakeUp()
    {
        if (wasTriggered)
        {
            if (SleepController.Instance.IsSleeping || DogBehaviour.instance.state != MovementState.NOTHING)
                return;

            progressBarAchievement.SetProgressBarActive(true);
            progressBarAchievement.SetProgressBarValue(0);
        }
    }

    public void Action()
    {
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        // Subscribed before the early return, so a later change of the dog's state can open the
        // bar that sleep or movement held back here.
        DogBehaviour.instance.OnStateChange += DogBehaviourOnOnStateChange;
        wasTriggered = true;
        if(SleepController.Instance.IsSleeping || DogBehaviour.instance.state != MovementState.NOTHING)
            return;

        progressBarAchievement.SetProgressBarActive(true);
        progressBarAchievement.SetProgressBarValue(0);
    }

    public void OnTriggerExit2D(Collider2D other)
    {
        wasTriggered = false;
        DogBehaviour.instance.OnStateChange -= DogBehaviourOnOnStateChange;
        progressBarAchievement.SetProgressBarActive(false);
    }
    
    private void DogBehaviourOnOnStateChange(MovementState movementState)
    {
        if (movementState != MovementState.NOTHING)
        {
            if (progressBarAchievement.gameObject.activeInHierarchy)
                progressBarAchievement.SetProgressBarActive(false);
        }
        if (movementState == MovementState.NOTHING)
        {
            // The bar reopens only when it is closed, the dog is awake and the zone is still
            // occupied, and each reopen resets its value to zero.
            if (!progressBarAchievement.gameObject.activeInHierarchy && !SleepController.Instance.IsSleeping)
            {
                if (!wasTriggered)
                    return;

                progressBarAchievement.SetProgressBarActive(true);
                progressBarAchievement.SetProgressBarValue(0);
            }
        }
    }
}
