using UnityEngine;

/// <summary>
/// A wear of the dog, known by the GUID of its prefab; WearController keeps its state.
/// </summary>
public class WearBehaviour : MonoBehaviour
{
    public string ItemGUIDString
    {
        get
        {
            GuidForObject guid = GetComponent<GuidForObject>();
            return guid != null ? guid.ItemGUIDString : null;
        }
    }
}
