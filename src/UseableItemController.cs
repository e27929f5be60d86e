using UnityEngine;

/// <summary>
/// The catalogue of usable item prefabs (each with an AbstractItem and a GuidForObject), found by
/// GUID; also places the lighters of a level.
/// </summary>
public class UseableItemController : Singleton<UseableItemController>
{
    public GameObject[] items;

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    /// <summary>
    /// The prefab with this GUID, or null when there is none (or the text is no GUID).
    /// </summary>
    public GameObject GetItem(string guid)
    {
        return PrefabSearcher.Search(items, guid);
    }

    /// <summary>
    /// Places a lighter at the position; a new one is also recorded for the level.
    /// </summary>
    public void CreateLighter(GameObject prefab, Vector2 position, bool isNew, DBDataUseableItem data)
    {
        GameObject lighter = Instantiate(prefab, position, Quaternion.identity);
        lighter.transform.SetParent(Singleton<Map>.Instance.transform);
        if (isNew)
        {
            Singleton<DBController>.Instance.AddObject(data, false);
        }
    }
}
