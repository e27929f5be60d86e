/// <summary>
/// An item with its own buying step.
/// </summary>
public interface IBuyAble
{
    void OnBuy(bool withEvent);
}
