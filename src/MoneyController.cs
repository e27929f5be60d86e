/// <summary>
/// The player's coins, kept as parameter 101.
/// </summary>
public class MoneyController : Singleton<MoneyController>
{
    private const int PARAM_ID = 101;

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    public int Money
    {
        get
        {
            DBParametrData param = Singleton<DBController>.Instance.GetParamData(PARAM_ID);
            // Read from the database on every get; no row means 0.
            return param == null ? 0 : param.IntValue;
        }
    }

    /// <summary>A negative amount spends.</summary>
    public void AddMoney(int money)
    {
        // Creates the row on first use and adds the amount, so 100 with -30 gives 70. The row is
        // then handed to AddObject.
        DBParametrData param = Singleton<DBController>.Instance.GetParamData(PARAM_ID) ?? new DBParametrData(PARAM_ID);
        param.IntValue += money;
        Singleton<DBController>.Instance.AddObject(param);
    }
}
