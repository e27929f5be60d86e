using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Store purchases of the game's items. BuyItem hands the product to the Purchaser; the store's
/// answer comes back to OnFinishTransaction, which grants the paid item (AbstractItem.FinishBuy).
/// </summary>
public class BillingController : MonoBehaviour
{
    public static BillingController instance;

    /// <summary>
    /// True while a purchase waits for the store's answer, so pausing the app for it keeps the
    /// windows open.
    /// </summary>
    public static bool PurchaseNow;

    /// <summary>
    /// True while the store hands back the products bought before (RestoreCompletedTransactions).
    /// </summary>
    private bool _restoring;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// The store's localized price of the product, or an empty text while the store is not ready.
    /// </summary>
    public static string GetPrice(string storeId)
    {
        if (Purchaser.m_StoreController == null)
        {
            return string.Empty;
        }
        Product product = Purchaser.m_StoreController.products.WithID(storeId);
        return product != null ? product.metadata.localizedPriceString : string.Empty;
    }

    public void BuyItem(string storeId)
    {
        PurchaseNow = Singleton<Purchaser>.Instance.BuyProductID(storeId);
    }

    public void OnFinishTransaction(PurchaseEventArgs args)
    {
        OnFinishTransaction(args.purchasedProduct.definition.id, true);
    }

    /// <summary>
    /// Only a purchase the store reports as paid grants its item. A restored special offer gives
    /// only what ActionBehaviour.FinishRestore gives again; another restored item is granted
    /// without the award screen.
    /// </summary>
    public void OnFinishTransaction(string id, bool ok)
    {
        PurchaseNow = false;
        if (!ok)
        {
            Debug.Log("Purchase not completed: " + id);
            return;
        }
        AbstractItem item = Singleton<Purchaser>.Instance.items.FirstOrDefault(e => e.storeID == id);
        if (item == null)
        {
            Debug.LogError("Purchase of an unknown product: " + id);
            return;
        }
        ActionBehaviour action = item as ActionBehaviour;
        if (_restoring && action != null)
            action.FinishRestore();
        else
            item.FinishBuy(!_restoring);
    }

    public void RestoreCompletedTransactions()
    {
        _restoring = true;
        Singleton<Purchaser>.Instance.RestorePurchases();
        _restoring = false;
    }
}
