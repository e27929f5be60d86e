/*
 * Shows a progress bar, reset to zero, while a collider is in the zone, CanOpen holds, the dog's
 * movement state is NOTHING and the dog is awake. Entering records wasTriggered and subscribes to
 * dog state changes; leaving clears it, unsubscribes and hides the bar. State changes and wake-ups
 * then close or reopen the bar under the same checks. Subclasses narrow when the bar may open by
 * overriding CanOpen, and may override the enter, exit and handler methods.
 */
using SmartLocalization.Editor;
using UnityEngine;

public class SimpleAnimatorTrigger : MonoBehaviour
{
    public string OnEnterTrigger;
    public string OnExitTrigger;

    /// <summary>
    /// True between an enter that passed CanOpen and the next exit.
    /// </summary>
    protected bool wasTriggered;

    public ProgressBarController progressBar;

    public bool DisableOnSleep = true;

    private void Awake()
    {
        // Moved one unit right here and back in Start.
        transform.position = new Vector3(transform.position.x + 1, transform.position.y, transform.position.z);
        // With DisableOnSleep off, a wake-up never reopens the bar, though a later dog state
        // change still can.
        if (DisableOnSleep)
        {
            SleepController.OnWakeUpStatic += SleepControllerOnOnWakeUp;
        }
    }

    void OnDestroy()
    {
        // The wake-up handler is static: a destroyed zone must not react to a later wake-up.
        SleepController.OnWakeUpStatic -= SleepControllerOnOnWakeUp;
    }

    protected virtual void SleepControllerOnOnWakeUp()
    {
        if (wasTriggered)
        {
            if (!CanOpen())
                return;

            if (DogBehaviour.instance.state != MovementState.NOTHING)
                return;

            progressBar.SetProgressBarActive(true);
            progressBar.SetProgressBarValue(0);
        }
    }

    void Start()
    {
        transform.position = new Vector3(transform.position.x - 1, transform.position.y, transform.position.z);
    }

    protected virtual bool CanOpen()
    {
        return true;
    }

    public virtual void OnTriggerEnter2D(Collider2D other)
    {
        // A refused enter leaves wasTriggered and the subscription untouched, while exit still
        // unsubscribes and hides the bar.
        if (!CanOpen())
            return;

        wasTriggered = true;
        DogBehaviour.instance.OnStateChange += DogBehaviourOnOnStateChange;
        if (SleepController.Instance.IsSleeping)
            return;

        if (DogBehaviour.instance.state != MovementState.NOTHING)
            return;

        progressBar.SetProgressBarActive(true);
        progressBar.SetProgressBarValue(0);
    }

    public virtual void OnTriggerExit2D(Collider2D other)
    {
        wasTriggered = false;
        DogBehaviour.instance.OnStateChange -= DogBehaviourOnOnStateChange;
        progressBar.SetProgressBarActive(false);
    }

    protected virtual void DogBehaviourOnOnStateChange(MovementState movementState)
    {
        // Returns early when no bar is assigned.
        if (progressBar == null)
            return;

        if (movementState != MovementState.NOTHING)
        {
            if (progressBar.gameObject.activeInHierarchy)
                progressBar.SetProgressBarActive(false);
        }
        if (movementState == MovementState.NOTHING)
        {
            if (!progressBar.gameObject.activeInHierarchy && !SleepController.Instance.IsSleeping)
            {
                if (!wasTriggered)
                    return;

                if (!CanOpen())
                    return;

                progressBar.SetProgressBarActive(true);
                progressBar.SetProgressBarValue(0);
            }
        }
    }
}
