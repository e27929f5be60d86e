using System;
using MiriZa.SDK.ExEvent;
using UnityEngine;

/// <summary>
/// The dog's energy, from 0 to maxValue; it starts full. Digging spends it, and with none left the
/// dog falls asleep (SleepController), which restores it. Bought unlimited energy keeps it full
/// until its end (a week, or for good), kept as parameter 102.
/// </summary>
public class EnergyController : Singleton<EnergyController>
{
    private const int UNLIM_PARAM_ID = 102;

    public float maxValue = 100f;
    /// <summary>Energy spent per second of digging.</summary>
    public float digCostPerSecond = 1f;

    private float _value;
    private DBParametrData _unlimited;

    public float Value
    {
        get { return _value; }
        set { _value = Mathf.Min(Mathf.Max(value, 0), maxValue); }
    }

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    [ExEventHandler(typeof(ApplicationEvents.OnFinishInitDB))]
    public void OnFinishInitDB(ApplicationEvents.OnFinishInitDB e)
    {
        Value = maxValue;
        _unlimited = Singleton<DBController>.Instance.GetParamData(UNLIM_PARAM_ID);
    }

    /// <summary>From 0 (none) to 100 (full).</summary>
    public float GetPercentValue()
    {
        return Value / maxValue * 100f;
    }

    /// <summary>
    /// Called once a purchase of unlimited energy has gone through: WEEK adds seven days to any
    /// time left, MAX never ends.
    /// </summary>
    public void OnBuyUnlimEnergy(UnlimEnergyType type)
    {
        if (_unlimited == null)
            _unlimited = new DBParametrData(UNLIM_PARAM_ID);
        DateTime now = UnbiasedTime.UtcNow();
        DateTime from = _unlimited.DateTimeValue > now ? _unlimited.DateTimeValue : now;
        _unlimited.DateTimeValue = type == UnlimEnergyType.MAX ? DateTime.MaxValue : from.AddDays(7);
        Singleton<DBController>.Instance.AddObject(_unlimited);
        Value = maxValue;
    }

    void Update()
    {
        if (_unlimited != null && _unlimited.DateTimeValue > UnbiasedTime.UtcNow())
        {
            Value = maxValue;
            return;
        }
        if (DogBehaviour.instance == null || DogBehaviour.instance.state != MovementState.Dig)
            return;
        Value -= digCostPerSecond * Time.deltaTime;
        if (Value <= 0)
            Singleton<SleepController>.Instance.SleepByLowEnergy();
    }
}
