/*
 * Wraps Unity IAP. Start registers each entry of items with the store builder as consumable or
 * non-consumable and starts initialization, and the store then calls OnInitialized, which fills
 * the two static fields that IsInitialized checks. BuyProductID keeps one pending callback and
 * starts a purchase. ProcessPurchase or OnPurchaseFailed takes that callback, clears it, and
 * either calls it or passes the result to BillingController. Only one callback is held, so a
 * second purchase started before the first finishes replaces it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public class Purchaser : Singleton<Purchaser>, IStoreListener
{
	public AbstractItem[] items;

	public static IStoreController m_StoreController;

	private static IExtensionProvider m_StoreExtensionProvider;
	
	public AbstractIapBehaviour behaviour;

	private Action<string, bool> _callback;
	
	public List<Purchaser.IAPItemEntry> GetBuyableItems()
	{
		return null;
	}
	
	
	public class IAPItemEntry
	{
		public string id;
		public string MarketPriceAndCurrency;

		public IAPItemEntry(string id, string MarketPriceAndCurrency)
		{
			this.id = id;
			this.MarketPriceAndCurrency = MarketPriceAndCurrency;
		}
	}

	[SerializeField]
	private AscBillData[] _ascBillData;
	private bool _ascLogin;

	public Purchaser()
	{
		Singleton<Purchaser>.Instance = this;
	}

	public void Start()
	{
		if (!this.IsInitialized())
		{
			this.InitializePurchasing();
		}
	}

	public void InitializePurchasing()
	{
		if (this.IsInitialized())
		{
			return;
		}
		ConfigurationBuilder configurationBuilder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		for (int i = 0; i < this.items.Length; i++)
		{
			configurationBuilder.AddProduct(this.items[i].storeID, (!this.items[i].IsConsumable) ? ProductType.NonConsumable : ProductType.Consumable);
		}
		UnityPurchasing.Initialize(this, configurationBuilder);
	}

	public List<string> restoredProducts = new List<string>();

	private List<IAPItemEntry> entries;

	void OnFinishBuy(bool success, string item)
	{
		// With no loading screen showing and a DonatPopup present, the result goes straight to
		// BillingController. Otherwise only a successful id is kept, in restoredProducts.
		if (!LoadingScreen.IS_LOADING_NOW && Singleton<DonatPopup>.Instance != null)	
		{
			BillingController.instance.OnFinishTransaction(item, success);
		}else if (success)
		{
			Debug.LogError("Add "+item);
			restoredProducts.Add(item);
		}
	}

	public bool IsInitialized()
	{
		return Purchaser.m_StoreController != null && Purchaser.m_StoreExtensionProvider != null;
	}
	
	public bool BuyProductID(string productId, Action<string, bool> callback = null)
	{
		// The callback is stored even when the purchase does not start, so it stays pending until
		// the next store callback or BuyProductID call.
		this._callback = callback;
		if (this.IsInitialized())
		{
			Product product = m_StoreController.products.WithID(productId);
			if (product != null && product.availableToPurchase)
			{
				m_StoreController.InitiatePurchase(product);
				return true;
			}
			Debug.LogError(string.Concat(new string[]
			{
				"BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase",productId
			}));
			return false;
		}
		else
		{
			Debug.Log("BuyProductID FAIL. Not initialized.");
			return false;
		}
		
	}

	public static bool FirstInitFailed;
	
	public bool RestorePurchases()
	{
		if (!IsInitialized())
		{
			
			return false;
		}
		// Restore is only attempted on iOS and macOS players, through the Apple extension. A true
		// result means the request was sent, not that anything was restored.
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
		{
			IAppleExtensions extension = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
			extension.RestoreTransactions(delegate(bool result)
			{
				Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
			});
			return true;
		}
		Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
		return false;
	}
	
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		Debug.Log("OnInitialized: PASS");
		m_StoreController = controller;
		m_StoreExtensionProvider = extensions;
	}
	
	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
		// This class sets this static flag and never clears it.
		FirstInitFailed = true;
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		// The field is read and cleared before the call, so a callback that starts another
		// purchase keeps its own new callback.
		Action<string, bool> callback = this._callback;
		this._callback = null;
		if (callback != null)
		{
			callback(args.purchasedProduct.definition.id, true);
		}
		else
		{
			BillingController.instance.OnFinishTransaction(args);
		}
		// Returning Complete tells the store the transaction is finished, so it is not delivered
		// again.
		return PurchaseProcessingResult.Complete;
	}
	
	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		Action<string, bool> callback = this._callback;
		this._callback = null;
		if (callback != null)
		{
			callback(product.definition.id, false);
		}
		else
		{
			BillingController.instance.OnFinishTransaction(product.definition.id, false);
		}
		Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
	}
}
