/*
 * Abstract in-app purchase backend contract: subclasses supply setup and BuyItem, reporting
 * outcomes through the static OnFinishBuy delegate shared by all subclasses.
 */
using UnityEngine;
using Debug = UnityEngine.Debug;


public abstract class AbstractIapBehaviour
{
    public abstract void PreInit();
    public abstract void Init();

    public delegate void OnFinishBuyDelegate(bool success, string item);

    public static OnFinishBuyDelegate OnFinishBuy;

    public bool inited { get; protected set; }

    public abstract bool BuyItem(string id);
}
