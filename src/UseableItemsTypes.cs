/// <summary>
/// The kind of a usable item lying in a level; saved as its int.
/// </summary>
public enum UseableItemsTypes
{
    LIGHTER
}
