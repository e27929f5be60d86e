using System.Linq;
using UnityEngine;

/// <summary>
/// The collections to complete. An item counts as collected from the first time it goes into the
/// bag (PlayerPrefs "collection_&lt;guid&gt;").
/// </summary>
public class CollectionController : Singleton<CollectionController>
{
    private const string KEY = "collection_";

    public Collection[] collections = new Collection[0];

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    public void Collect(string itemGuid)
    {
        PlayerPrefs.SetInt(KEY + itemGuid, 1);
        PlayerPrefs.Save();
    }

    public bool HaveAllCollectionsCompleted()
    {
        return collections.Length > 0 && collections.All(c => c.itemGUIDs.All(guid => PlayerPrefs.HasKey(KEY + guid)));
    }
}
