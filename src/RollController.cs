using System.Linq;
using UnityEngine;

/// <summary>
/// The roulette at home, played with roll balls from the inventory. It opens once the player
/// first owns a ball, and stays open from then on (PlayerPrefs "RollController_opened").
/// </summary>
public class RollController : MonoBehaviour
{
    private const string OPENED_KEY = "RollController_opened";

    public static RollController instance;

    void Awake()
    {
        instance = this;
    }

    public bool wasOpened
    {
        get
        {
            if (PlayerPrefs.GetInt(OPENED_KEY, 0) == 1)
                return true;
            if (GetBallsCount() == 0)
                return false;
            PlayerPrefs.SetInt(OPENED_KEY, 1);
            PlayerPrefs.Save();
            return true;
        }
    }

    public int GetBallsCount()
    {
        InventoryItemsController inventory = Singleton<InventoryItemsController>.Instance;
        string ball = inventory.ball.ItemGUIDString;
        return inventory.inventoryItems.Values
            .Where(data => data != null && data.item != null && data.item.ItemGUIDString == ball)
            .Sum(data => data.count);
    }
}
