using UnityEngine;

/// <summary>
/// The key of a layer's boxes, known by the GUID of its prefab.
/// </summary>
public class KeyBehaviour : MonoBehaviour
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
