using System;

/// <summary>
/// The sale terms of an item: its price and the currency it is priced in. An item without them is
/// not for sale.
/// </summary>
[Serializable]
public class BuyAbleItem
{
    public float price;
    public string currency;

    public float GetPrice()
    {
        return price;
    }

    public string GetCurrencyType()
    {
        return currency;
    }
}
