using System;

/// <summary>
/// Billing data of a store account. The purchaser keeps an array of it and reads nothing from it.
/// </summary>
[Serializable]
public class AscBillData
{
}
