using System;
using MiriZa.SDK.ExEvent;
using UnityEngine;

/// <summary>
/// Puts the dog to sleep and wakes it. Sleep restores energy (EnergyController) at
/// restorePerSecond, and the dog wakes by itself once it is full. Falling asleep for want of
/// energy sets SLEEPING_BY_LOWEN, which drops the player's drags until waking. No sleep starts
/// while a tutorial stage forbids it (TutorialSceneController.CAN_SLEEP). A location built with
/// SleepDogAfterLoad set starts with the dog asleep.
/// </summary>
public class SleepController : Singleton<SleepController>
{
    public static event Action OnWakeUpStatic;
    public static event Action OnSleep;
    public static bool SLEEPING_BY_LOWEN;
    public static bool SleepDogAfterLoad;

    public float restorePerSecond = 1f;

    public bool IsSleeping { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
        SLEEPING_BY_LOWEN = false;
    }

    [ExEventHandler(typeof(ApplicationEvents.OnFinishLoad))]
    public void OnFinishLoad(ApplicationEvents.OnFinishLoad e)
    {
        if (!SleepDogAfterLoad)
            return;
        SleepDogAfterLoad = false;
        Sleep(false);
    }

    public void SleepFromButton()
    {
        Sleep(false);
    }

    public void SleepByLowEnergy()
    {
        Sleep(true);
        if (Singleton<IngameTutorial>.Instance != null) IngameTutorial.OnEnergyStart();
    }

    private void Sleep(bool lowEnergy)
    {
        if (IsSleeping || !TutorialSceneController.CAN_SLEEP)
            return;
        IsSleeping = true;
        SLEEPING_BY_LOWEN = lowEnergy;
        DogBehaviour.instance.JustStopDog();
        if (OnSleep != null)
            OnSleep();
        DogEvents.OnSleep.Call();
    }

    public void WakeUp()
    {
        if (!IsSleeping)
            return;
        IsSleeping = false;
        SLEEPING_BY_LOWEN = false;
        if (OnWakeUpStatic != null)
            OnWakeUpStatic();
    }

    /// <summary>Seconds of sleep left until the energy is full; 0 while awake.</summary>
    public float GetSleepTime()
    {
        if (!IsSleeping)
            return 0;
        EnergyController energy = Singleton<EnergyController>.Instance;
        return (energy.maxValue - energy.Value) / restorePerSecond;
    }

    void Update()
    {
        if (!IsSleeping)
            return;
        EnergyController energy = Singleton<EnergyController>.Instance;
        energy.Value += restorePerSecond * Time.deltaTime;
        if (energy.Value >= energy.maxValue)
            WakeUp();
    }
}
