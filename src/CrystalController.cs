/// <summary>
/// The player's crystals, kept as parameter (100, 0); a player without that parameter yet has
/// DefaultValue.
/// </summary>
public class CrystalController : Singleton<CrystalController>
{
    public const int DefaultValue = 0;
    private const int PARAM_ID = 100;

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    public void AddCrystals(int crystals)
    {
        DBParametrData param = Singleton<DBController>.Instance.GetParamData(PARAM_ID, 0);
        if (param == null)
            param = new DBParametrData(PARAM_ID, 0) { IntValue = DefaultValue };
        param.IntValue += crystals;
        Singleton<DBController>.Instance.AddObject(param);
    }
}
