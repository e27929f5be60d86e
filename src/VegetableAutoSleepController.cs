using UnityEngine;

/// <summary>
/// Puts the dog to sleep when the player has left it alone for sleepAfterSeconds: the dog alive,
/// awake and standing still, no window open and no location loading. Every registered action
/// starts the count again.
/// </summary>
public class VegetableAutoSleepController : MonoBehaviour
{
    public static VegetableAutoSleepController instance;

    public float sleepAfterSeconds = 60f;

    private float idleTime;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// fromPlayer is false for the interface's own bookkeeping (windows, ads); both kinds start
    /// the count again.
    /// </summary>
    public void RegisterAction(bool fromPlayer = true)
    {
        idleTime = 0;
    }

    void Update()
    {
        if (LoadingScreen.IS_LOADING_NOW
            || Singleton<SleepController>.Instance.IsSleeping
            || !Singleton<DeathContoller>.Instance.IsAlive
            || DogBehaviour.instance.state != MovementState.NOTHING
            || InterfaceController.instance.IsAnyWindowsOpened())
        {
            idleTime = 0;
            return;
        }

        idleTime += Time.deltaTime;
        if (idleTime >= sleepAfterSeconds)
        {
            idleTime = 0;
            Singleton<SleepController>.Instance.SleepFromButton();
        }
    }
}
