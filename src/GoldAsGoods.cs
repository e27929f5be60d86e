/// <summary>
/// Gold, the money: picked up (a task's award), it adds its coins to the money instead of going to
/// the bag.
/// </summary>
public class GoldAsGoods : CrystalsAsGoods
{
    public override void FinishBuy(bool withEvent)
    {
        Singleton<MoneyController>.Instance.AddMoney(money);
    }
}
