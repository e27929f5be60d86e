using System;

/// <summary>
/// A collection of a location: the items (by GUID) that complete it.
/// </summary>
[Serializable]
public class Collection
{
    public string name;
    public string[] itemGUIDs = new string[0];
}
