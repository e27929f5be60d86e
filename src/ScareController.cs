using MiriZa.SDK.ExEvent;

/// <summary>
/// The dog's courage, behind the fear indicator: it digs no deeper than the value of the fear
/// upgrade (Upgrader, saved under key 2), in cells below the surface.
/// </summary>
public class ScareController : Singleton<ScareController>
{
    private const int UPGRADE_KEY = 2;

    public UpgradeBehaviour Upgrader;

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    [ExEventHandler(typeof(ApplicationEvents.OnFinishInitDB))]
    public void OnFinishInitDB(ApplicationEvents.OnFinishInitDB e)
    {
        Upgrader.Load(UPGRADE_KEY);
        Upgrader.OnUpgrade += () => { if (Singleton<IngameTutorial>.Instance != null) IngameTutorial.FinishFear(); };
    }

    /// <summary>Whether the dog dares to dig deeper than it is.</summary>
    public bool CanDig()
    {
        return -DepthMeter.GetVisibleDepth() < Upgrader.GetMaxValue();
    }
}
