/*
 * Shows a progress bar, reset to zero, while a collider is in the trash zone, the bag holds items,
 * the dog's state is NOTHING and the dog is awake; StartSell then empties the bag. Entering
 * records wasTriggered and subscribes to dog state changes, leaving clears it, unsubscribes and
 * hides the bar, and state changes or wake-ups close or reopen the bar. The static instance is the
 * last one to run Awake.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using UnityEngine.UI;
using SmartLocalization.Editor;
using SmartLocalization;

public class TrashTrigger : MonoBehaviour
{
    public static TrashTrigger instance;

    public string OnEnterTrigger;
    public string OnExitTrigger;

    public bool wasTriggered;

    public ProgressBarController progressBar;

    public bool DisableOnSleep = true;

    private void Awake()
    {
        instance = this;
        // The two moves cancel within Awake, so the position is unchanged afterwards.
        transform.position = new Vector3(transform.position.x + 1, transform.position.y, transform.position.z);
        if (DisableOnSleep)
        {
            SleepController.OnWakeUpStatic += SleepControllerOnOnWakeUp;
        }
        transform.position = new Vector3(transform.position.x - 1, transform.position.y, transform.position.z);
    }

    void OnDestroy()
    {
        // The wake-up handler is static: a destroyed zone must not react to a later wake-up.
        SleepController.OnWakeUpStatic -= SleepControllerOnOnWakeUp;
    }

    private void SleepControllerOnOnWakeUp()
    {
        // A wake-up reopens the bar from wasTriggered and the dog's state alone; the bag is
        // checked only on entry and on state changes.
        if (wasTriggered)
        {
            if (DogBehaviour.instance.state != MovementState.NOTHING)
                return;

            progressBar.SetProgressBarActive(true);
            progressBar.SetProgressBarValue(0);
        }
    }

    public virtual void OnTriggerEnter2D(Collider2D other)
    {
        // An empty bag ignores the enter entirely: no flag and no subscription, though exit still
        // runs its cleanup.
        if (!BagController.Instance.HaveItems())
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

    private void DogBehaviourOnOnStateChange(MovementState movementState)
    {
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
                // The bag is checked again here, so an empty bag keeps the bar closed when the dog
                // stops.
                if (!BagController.Instance.HaveItems())
                    return;

                progressBar.SetProgressBarActive(true);
                progressBar.SetProgressBarValue(0);
            }
        }
    }

    public void StartSell()
    {
        // Empties the bag; the bar itself is not hidden here.
        BagController.Instance.RemoveAllFromBag();
    }
}
