using MiriZa.SDK.ExEvent;
using UnityEngine;

/// <summary>
/// The dog's health, behind the health indicator. Its most is the value of the health upgrade
/// (Upgrader, saved under key 4); it starts full. At none left the dog dies.
/// </summary>
public class HealthController : Singleton<HealthController>
{
    private const int UPGRADE_KEY = 4;

    public UpgradeBehaviour Upgrader;

    private float _value;

    public float Value
    {
        get { return _value; }
        set
        {
            _value = Mathf.Min(Mathf.Max(value, 0), Upgrader.GetMaxValue());
            if (_value <= 0)
                Singleton<DeathContoller>.Instance.Die();
        }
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
}
