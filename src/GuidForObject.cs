/*
 * Gives an object a Guid parsed from its serialized string. Awake throws when the string is empty
 * and caches the parsed value; until then the getter parses the string on every read.
 */
using System;
using UnityEngine;

public class GuidForObject : MonoBehaviour
{
    public string ItemGUIDString;

    public bool IsEditable;

	private Guid itemGuid = Guid.Empty;
    public Guid ItemGUID
    {
        get
        {
            if (itemGuid == Guid.Empty)
            {
                return new Guid(ItemGUIDString);
            }
            else
                return itemGuid;
        }
        set { itemGuid = value; }
    }

    void Awake()
    {
        if (string.IsNullOrEmpty(ItemGUIDString))
            throw new Exception("Generate GUID for prefab!");
        // and read ID
        ItemGUID = new Guid(ItemGUIDString);
    }
}
