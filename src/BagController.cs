using System.Collections.Generic;
using System.Linq;
using MiriZa.SDK.ExEvent;

/// <summary>
/// The bag of things the dog has found (by item GUID), behind the bag indicator and kept as
/// parameter 104. It holds as many as the value of the bag upgrade (Upgrader, saved under key 3).
/// Selling empties it for itemPrice coins each; a new item counts for the collections and the
/// tutorials.
/// </summary>
public class BagController : Singleton<BagController>
{
    private const int UPGRADE_KEY = 3;
    private const int PARAM_ID = 104;

    public UpgradeBehaviour Upgrader;
    public int itemPrice;

    private List<string> _items = new List<string>();
    private DBParametrData _param;

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    [ExEventHandler(typeof(ApplicationEvents.OnFinishInitDB))]
    public void OnFinishInitDB(ApplicationEvents.OnFinishInitDB e)
    {
        Upgrader.Load(UPGRADE_KEY);
        _param = Singleton<DBController>.Instance.GetParamData(PARAM_ID) ?? new DBParametrData(PARAM_ID);
        _items = string.IsNullOrEmpty(_param.StringValue) ? new List<string>() : _param.StringValue.Split(';').ToList();
    }

    public IEnumerable<string> Items
    {
        get { return _items; }
    }

    public bool HaveItems()
    {
        return _items.Count > 0;
    }

    /// <summary>False, and nothing taken, when the bag is full.</summary>
    public bool AddItem(string itemGuid)
    {
        if (_items.Count >= Upgrader.GetMaxValue())
            return false;
        _items.Add(itemGuid);
        Save();
        Singleton<CollectionController>.Instance.Collect(itemGuid);
        if (Singleton<TutorialSceneController>.Instance != null)
            Singleton<TutorialSceneController>.Instance.OnGetItem(itemGuid);
        if (Singleton<IngameTutorial>.Instance != null)
            IngameTutorial.FinishFindItem();
        IngameTutorial.StartPortalTutorial();
        return true;
    }

    public void RemoveItem(string itemGuid)
    {
        _items.Remove(itemGuid);
        Save();
    }

    /// <summary>Sells everything in the bag.</summary>
    public void RemoveAllFromBag()
    {
        int count = _items.Count;
        if (count == 0)
            return;
        Clear();
        Singleton<MoneyController>.Instance.AddMoney(count * itemPrice);
        if (Singleton<TutorialSceneController>.Instance != null)
            Singleton<TutorialSceneController>.Instance.OnSellItem();
        Valdavio.IngameTutorialEvents.FinishTutorial.Call(IngameTutorial.IngameTutorialTypes.SELL_FIRST_ITEM);
    }

    /// <summary>Empties the bag without pay.</summary>
    public void Clear()
    {
        _items.Clear();
        Save();
    }

    private void Save()
    {
        _param.StringValue = string.Join(";", _items.ToArray());
        Singleton<DBController>.Instance.AddObject(_param);
    }
}
