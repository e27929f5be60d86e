using System;

/// <summary>
/// How many of an item a layer or location holds. MapGenerator works on copies, so using up its
/// counts leaves the location data unchanged.
/// </summary>
[Serializable]
public class ItemCountEntry
{
    public LocationItemData item;
    public int count;

    public ItemCountEntry()
    {
    }

    public ItemCountEntry(ItemCountEntry entry)
    {
        item = entry.item;
        count = entry.count;
    }
}
