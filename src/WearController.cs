using UnityEngine;

/// <summary>
/// Which wears the player has bought and which one the dog has on, kept in PlayerPrefs by the
/// wear's GUID.
/// </summary>
public class WearController : Singleton<WearController>
{
    private const string PLAYERPREFS_PREFIX = "WearController_";
    private const string USED_KEY = PLAYERPREFS_PREFIX + "used";

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    public WearState GetStateOfWear(string guid)
    {
        if (PlayerPrefs.GetString(USED_KEY, string.Empty) == guid)
        {
            return WearState.Used;
        }
        return PlayerPrefs.GetInt(PLAYERPREFS_PREFIX + guid, 0) == 1 ? WearState.Bought : WearState.NotSold;
    }

    public WearState GetStateOfWear(WearBehaviour wear)
    {
        return GetStateOfWear(wear.ItemGUIDString);
    }

    /// <summary>
    /// The wear becomes owned and is put on; the one worn before stays owned.
    /// </summary>
    public void SetWearAsBoughtAndPutOn(WearBehaviour wear)
    {
        PlayerPrefs.SetInt(PLAYERPREFS_PREFIX + wear.ItemGUIDString, 1);
        PlayerPrefs.SetString(USED_KEY, wear.ItemGUIDString);
        PlayerPrefs.Save();
    }
}
