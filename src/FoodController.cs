using MiriZa.SDK.ExEvent;
using UnityEngine;

/// <summary>
/// The dog's food, behind the food indicator. It runs down while the dog is awake and alive; its
/// most is the value of the food upgrade (Upgrader, saved under key 1), and it starts full.
/// </summary>
public class FoodController : Singleton<FoodController>
{
    private const int UPGRADE_KEY = 1;

    public UpgradeBehaviour Upgrader;
    /// <summary>Food used per second awake.</summary>
    public float usePerSecond = 0.05f;

    private float _value;

    public float Value
    {
        get { return _value; }
        set { _value = Mathf.Min(Mathf.Max(value, 0), Upgrader.GetMaxValue()); }
    }

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    [ExEventHandler(typeof(ApplicationEvents.OnFinishInitDB))]
    public void OnFinishInitDB(ApplicationEvents.OnFinishInitDB e)
    {
        Upgrader.Load(UPGRADE_KEY);
        Value = Upgrader.GetMaxValue();
    }

    /// <summary>From 0 (empty) to 1 (full).</summary>
    public float GetValuePercent()
    {
        float max = Upgrader.GetMaxValue();
        return max > 0 ? Value / max : 0;
    }

    void Update()
    {
        if (!Singleton<SleepController>.Instance.IsSleeping && Singleton<DeathContoller>.Instance.IsAlive)
            Value -= usePerSecond * Time.deltaTime;
        if (Value <= 0 && Singleton<IngameTutorial>.Instance != null) IngameTutorial.OnFoodStart();
    }
}
