// Stand-in for Unity IAP (UnityEngine.Purchasing): a billing service that answers unpaid. It hands
// the listener a controller with the configured products on a later frame; InitiatePurchase ends
// in OnPurchaseFailed (UserCancelled) on a later frame unless a test's own call
// (StandInStore.MarkPaid) has paid for that product; then the product gets a Google-shaped receipt
// and ProcessPurchase is called with it. The host offers no way to pay. The store knows no price
// list, so the product metadata is empty.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;
using PluginStandIns;
using UnityEngine;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable
    }

    public enum PurchaseProcessingResult
    {
        /// <summary>
        /// Only Complete exists here, so every purchase ends when ProcessPurchase returns, while
        /// Unity IAP also has Pending, which keeps a purchase open until ConfirmPendingPurchase is
        /// called.
        /// </summary>
        Complete
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        UserCancelled
    }

    public enum InitializationFailureReason
    {
        NoProductsAvailable
    }

    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        private static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        private StandardPurchasingModule() { }

        public static StandardPurchasingModule Instance()
        {
            return instance;
        }
    }

    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    public static class MacAppStore
    {
        public const string Name = "MacAppStore";
    }

    /// <summary>Store-specific product ids: { { storeId, storeName }, ... }.</summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly Dictionary<string, string> idByStore = new Dictionary<string, string>();

        /// <summary>
        /// Each call maps one store here, while Unity IAP's Add takes several store names that all
        /// share the one id.
        /// </summary>
        public void Add(string id, string store)
        {
            idByStore[store] = id;
        }

        internal string IdFor(string store)
        {
            return idByStore.TryGetValue(store, out string id) ? id : null;
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return idByStore.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        private ConfigurationBuilder() { }

        public static ConfigurationBuilder Instance(IPurchasingModule module)
        {
            // The module is ignored here, while in Unity IAP it decides which store the purchases
            // go to.
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // This store stands in for Google Play, so it sells under the Google Play id.
            string storeId = storeIDs != null ? storeIDs.IdFor(GooglePlay.Name) : null;
            products.RemoveAll(p => p.id == id);
            products.Add(new ProductDefinition(id, storeId ?? id, type));
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }

        internal ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; } = string.Empty;
        public decimal localizedPrice { get; }
        public string isoCurrencyCode { get; } = string.Empty;
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; } = new ProductMetadata();
        /// <summary>
        /// Always true here, while in Unity IAP it is true only for products the store returned
        /// when it initialized.
        /// </summary>
        public bool availableToPurchase => true;
        public bool hasReceipt => !string.IsNullOrEmpty(receipt);
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }

        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
        }
    }

    public class ProductCollection
    {
        private readonly Product[] products;

        internal ProductCollection(Product[] products)
        {
            this.products = products;
        }

        public Product[] all => products;

        public Product WithID(string id)
        {
            foreach (var product in products)
            {
                if (product.definition.id == id) return product;
            }
            foreach (var product in products)
            {
                if (product.definition.storeSpecificId == id) return product;
            }
            return null;
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }

        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension
    {
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Debug.Log("Unity IAP: Initialize with " + builder.products.Count + " product(s)");
            var controller = new StandInStore.Controller(listener, builder.products);
            PluginFrameRunner.AfterFrames(1, () =>
            {
                if (builder.products.Count == 0)
                {
                    Debug.Log("Unity IAP: initialize failed: no products");
                    listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                    return;
                }
                Debug.Log("Unity IAP: initialized");
                listener.OnInitialized(controller, controller);
            });
        }
    }

    /// <summary>
    /// The billing side of the stand-in. Only tests call its public members: nothing in the game
    /// or the host pays.
    /// </summary>
    public static class StandInStore
    {
        private static readonly HashSet<string> paid = new HashSet<string>();
        // Receipts of owned non-consumables, given back at each initialization.
        private static readonly Dictionary<string, Receipt> owned = new Dictionary<string, Receipt>();

        /// <summary>Stand-in only, for tests: pays for the next purchase of this product (definition or store id).</summary>
        public static void MarkPaid(string productId)
        {
            paid.Add(productId);
        }

        /// <summary>Stand-in only, for tests: forgets payments and the owned receipts that each initialization gives back.</summary>
        public static void Reset()
        {
            paid.Clear();
            owned.Clear();
        }

        private static bool TakePayment(ProductDefinition definition)
        {
            return paid.Remove(definition.id) | paid.Remove(definition.storeSpecificId);
        }

        internal struct Receipt
        {
            public string Text;
            public string TransactionID;
        }

        // Plain \" escapes, as the stores write them.
        private static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions
        {
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
        };

        private static Receipt NewGoogleReceipt(ProductDefinition definition)
        {
            string token = Guid.NewGuid().ToString("N");
            string transactionId = Guid.NewGuid().ToString();
            var purchase = new Dictionary<string, object>
            {
                { "orderId", "GPA." + token.Substring(0, 20) },
                { "packageName", Application.identifier },
                { "productId", definition.storeSpecificId },
                { "purchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() },
                { "purchaseToken", token }
            };
            // No key signs here: the signature is empty.
            var payload = new Dictionary<string, object>
            {
                { "json", JsonSerializer.Serialize(purchase, jsonOptions) },
                { "signature", string.Empty }
            };
            var receipt = new Dictionary<string, object>
            {
                { "Store", GooglePlay.Name },
                { "TransactionID", transactionId },
                { "Payload", JsonSerializer.Serialize(payload, jsonOptions) }
            };
            return new Receipt { Text = JsonSerializer.Serialize(receipt, jsonOptions), TransactionID = transactionId };
        }

        internal sealed class Controller : IStoreController, IExtensionProvider, IAppleExtensions
        {
            private readonly IStoreListener listener;
            private readonly HashSet<Product> purchasing = new HashSet<Product>();

            public ProductCollection products { get; }

            public Controller(IStoreListener listener, List<ProductDefinition> definitions)
            {
                this.listener = listener;
                var list = new List<Product>();
                foreach (var definition in definitions)
                {
                    var product = new Product(definition);
                    if (owned.TryGetValue(definition.id, out Receipt receipt))
                    {
                        product.receipt = receipt.Text;
                        product.transactionID = receipt.TransactionID;
                    }
                    list.Add(product);
                }
                products = new ProductCollection(list.ToArray());
            }

            public void InitiatePurchase(Product product)
            {
                if (product == null || products.WithID(product.definition.id) != product)
                {
                    Debug.Log("Unity IAP: InitiatePurchase: unknown product");
                    PluginFrameRunner.AfterFrames(1, () => listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable));
                    return;
                }
                Debug.Log("Unity IAP: InitiatePurchase " + product.definition.storeSpecificId);
                if (!purchasing.Add(product))
                {
                    PluginFrameRunner.AfterFrames(1, () => Fail(product, PurchaseFailureReason.ExistingPurchasePending, false));
                    return;
                }
                PluginFrameRunner.AfterFrames(1, () => Answer(product));
            }

            private void Answer(Product product)
            {
                if (!TakePayment(product.definition))
                {
                    Fail(product, PurchaseFailureReason.UserCancelled, true);
                    return;
                }
                purchasing.Remove(product);
                var receipt = NewGoogleReceipt(product.definition);
                product.receipt = receipt.Text;
                product.transactionID = receipt.TransactionID;
                if (product.definition.type != ProductType.Consumable)
                {
                    owned[product.definition.id] = receipt;
                }
                Debug.Log("Unity IAP: purchase paid: " + product.definition.storeSpecificId + " transaction " + receipt.TransactionID);
                var result = listener.ProcessPurchase(new PurchaseEventArgs(product));
                Debug.Log("Unity IAP: ProcessPurchase answered " + result);
            }

            private void Fail(Product product, PurchaseFailureReason reason, bool endsPurchase)
            {
                if (endsPurchase) purchasing.Remove(product);
                Debug.Log("Unity IAP: purchase of " + product.definition.storeSpecificId + " failed: " + reason);
                listener.OnPurchaseFailed(product, reason);
            }

            public T GetExtension<T>() where T : IStoreExtension
            {
                return this is T extension ? extension : default(T);
            }

            public void RestoreTransactions(Action<bool> callback)
            {
                Debug.Log("Unity IAP: RestoreTransactions");
                PluginFrameRunner.AfterFrames(1, () =>
                {
                    // Owned products already carry their receipts from initialization; each is
                    // delivered again, as a restore does.
                    foreach (var product in products.all)
                    {
                        if (product.hasReceipt && product.definition.type != ProductType.Consumable)
                        {
                            listener.ProcessPurchase(new PurchaseEventArgs(product));
                        }
                    }
                    callback?.Invoke(true);
                });
            }
        }
    }
}
