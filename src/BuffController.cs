using System.Collections.Generic;
using MiriZa.SDK.ExEvent;

/// <summary>
/// The dog's buffs, from its wear and from effects for a while (DogEvents). The buff set as
/// ballsBuff lets the mini-map show roll balls.
/// </summary>
public class BuffController : Singleton<BuffController>
{
    public BuffType ballsBuff;

    private readonly HashSet<BuffType> _temporary = new HashSet<BuffType>();
    private readonly Dictionary<BuffType, int> _wear = new Dictionary<BuffType, int>();

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    [ExEventHandler(typeof(DogEvents.OnChageTempBuffState))]
    public void OnChageTempBuffState(DogEvents.OnChageTempBuffState e)
    {
        if (e.value)
            _temporary.Add(e.type);
        else
            _temporary.Remove(e.type);
    }

    [ExEventHandler(typeof(DogEvents.OnChageWearBuffState))]
    public void OnChageWearBuffState(DogEvents.OnChageWearBuffState e)
    {
        _wear[e.type] = e.newValue;
    }

    public bool CanShowBalls()
    {
        int wear;
        return _temporary.Contains(ballsBuff) || (_wear.TryGetValue(ballsBuff, out wear) && wear > 0);
    }
}
