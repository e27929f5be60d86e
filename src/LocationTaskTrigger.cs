/*
 * Shows a world button while the location quest is in stateForEnable, reacting to state-change
 * events, the grandma event and the player entering the trigger. Each show path needs wasTriggered
 * from WorldButtonTrigger and CanOpen, and the button is hidden as soon as the state leaves
 * stateForEnable.
 */
using MiriZa.ActionGame.Controllers;
using MiriZa.SDK.ExEvent;
using SmartLocalization;
using UnityEngine;

public class LocationTaskTrigger : WorldButtonTrigger
{
    public TaskLocationState stateForEnable;
    public string buttonText;


    [ExEventHandler(typeof (TaskLocationEvents.OnTaskLocationStateChange))]
    public void OnLocationStateChage(TaskLocationEvents.OnTaskLocationStateChange e)
    {

        // A change to the same state does not hide the button.
        if (e.oldValue == stateForEnable && e.newValue != e.oldValue)
            HideButton();

        if (e.newValue == stateForEnable && wasTriggered && CanOpen())
        {
	        ShowButton();
        }
    }

    [ExEventHandler(typeof(TaskLocationEvents.OnGrandmaCome))]
    public virtual void OnGrandmaCome(TaskLocationEvents.OnGrandmaCome e)
    {
        // Also held back while any window is open or the player is sleeping.
        if (wasTriggered && CanOpen() && !InterfaceController.instance.IsAnyWindowsOpened() && CanOpen() && !(Singleton<SleepController>.Instance.IsSleeping))
        {
            ShowButton();
        }
    }

    public override void OnTriggerEnter2D(Collider2D other)
    {
        base.OnTriggerEnter2D(other);
        if (wasTriggered && CanOpen() && Singleton<TaskLocationController>.Instance.GetStateOfCurrentTask() == stateForEnable && !(Singleton<SleepController>.Instance.IsSleeping))
        {
	        ShowButton();
        }
    }

    /// <summary>
    /// Adds to the base check: tasks enabled, the current state equal to stateForEnable, and either
    /// timerButton set or grandma standing still.
    /// </summary>
    protected override bool CanOpen()
    {
        return
	        base.CanOpen() &&
            TaskLocationController.IsTasksEnabled() &&
            Singleton<TaskLocationController>.Instance.GetStateOfCurrentTask() == stateForEnable &&
            (timerButton || !Singleton<GrandmaCharacterController>.Instance.IsMoving);
    }
}
