using UnityEngine;

/// <summary>
/// A collectable item of a location (on the prefab of its world item): its icon in the bag and its
/// GUID.
/// </summary>
public class LocationItemData : MonoBehaviour
{
    public Sprite icon;

    public string ItemGUIDString
    {
        get
        {
            GuidForObject guid = GetComponent<GuidForObject>();
            return guid != null ? guid.ItemGUIDString : null;
        }
    }
}
