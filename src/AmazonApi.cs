/*
 * Holds a serialized list of store products (title, store ID, consumable flag, price) and
 * registers itself as the singleton instance in Awake.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AmazonApi : Singleton<AmazonApi>
{
    [Serializable]
    public class BillingProdict
    {
        public string title;
        public string storeId;
        public bool isConsumable;
        public string price;
    }

    public List<BillingProdict> billingProducts;

    protected override void Awake()
    {
        Singleton<AmazonApi>.Instance = this;
    }
}
