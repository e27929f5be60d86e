/// <summary>
/// The content of one bag or chest slot: the item and how many of it.
/// </summary>
public class ItemData
{
    public AbstractItem item;
    public int count;

    public ItemData(AbstractItem item, int count)
    {
        this.item = item;
        this.count = count;
    }
}
