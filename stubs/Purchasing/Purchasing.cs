// Stand-in for Unity IAP (UnityEngine.Purchasing), written from its callers: a store that answers
// unpaid. Initialization succeeds at once with the products the builder names (all available); a
// builder with no products fails with NoProductsAvailable. A purchase is left pending while the
// buyer is at the store's payment sheet, and the store answers at the next frame: unpaid
// (UserCancelled), as the buyer never pays. Only a test's own call,
// UnityPurchasing.CompletePendingPurchase(), before that frame has the store confirm it
// (ProcessPurchase); nothing in the game calls it. A second purchase while one is pending fails
// with ExistingPurchasePending, and an unknown product with ProductUnavailable, also at the next
// frame. Restoring (Apple) hands the non-consumables confirmed by this store since it was
// initialized to ProcessPurchase again, then reports success; there is no account behind it, so
// a new store restores nothing.
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        UserCancelled,
        Unknown
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreExtension
    {
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public class ProductDefinition
    {
        internal ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            storeSpecificId = id;
            this.type = type;
        }

        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        public ProductType type { get; private set; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
        }

        public ProductDefinition definition { get; private set; }
        public bool availableToPurchase { get; internal set; }

        /// <summary>The stand-in store knows no prices.</summary>
        public ProductMetadata metadata
        {
            get { return new ProductMetadata(); }
        }
    }

    public class ProductMetadata
    {
        public string localizedPriceString
        {
            get { return string.Empty; }
        }
    }

    public class ProductCollection
    {
        readonly List<Product> _products = new List<Product>();

        internal ProductCollection(IEnumerable<ProductDefinition> definitions)
        {
            foreach (ProductDefinition d in definitions)
                _products.Add(new Product(d) { availableToPurchase = true });
        }

        public Product WithID(string id)
        {
            return _products.Find(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; private set; }
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        static Store _store;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.products.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            _store = new Store(listener, new ProductCollection(builder.products));
            listener.OnInitialized(_store, _store);
        }

        /// <summary>
        /// Stand-in only, for tests (not Unity IAP, and not called by the game): the store confirms
        /// the pending purchase and hands it to the listener's ProcessPurchase. False when no
        /// purchase is pending.
        /// </summary>
        public static bool CompletePendingPurchase()
        {
            if (_store == null || _store.pending == null)
                return false;
            Product product = _store.pending;
            _store.pending = null;
            if (product.definition.type != ProductType.Consumable)
                _store.bought.Add(product);
            _store.listener.ProcessPurchase(new PurchaseEventArgs(product));
            return true;
        }

        sealed class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            internal readonly IStoreListener listener;
            internal Product pending;
            internal readonly List<Product> bought = new List<Product>();
            readonly ProductCollection _products;

            internal Store(IStoreListener listener, ProductCollection products)
            {
                this.listener = listener;
                _products = products;
            }

            public ProductCollection products
            {
                get { return _products; }
            }

            public void InitiatePurchase(Product product)
            {
                if (product == null || !product.availableToPurchase)
                    Engine.Later(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable));
                else if (pending != null)
                    Engine.Later(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending));
                else
                {
                    pending = product;
                    Engine.Later(() =>
                    {
                        if (pending != product)
                            return;
                        pending = null;
                        listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
                    });
                }
            }

            public T GetExtension<T>() where T : IStoreExtension
            {
                return (T)(object)this;
            }

            public void RestoreTransactions(Action<bool> callback)
            {
                foreach (Product product in bought.ToArray())
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
                if (callback != null)
                    callback(true);
            }
        }
    }
}

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule
    {
    }
}
