// Stand-in for UnityEngine.Purchasing (billing): the configured products without a store price; every purchase answers unpaid, only a test calling StandardPurchasingModule.TestCompletePurchase pays one.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }
    /// <summary>
    /// This enum has no values in this stub, while Unity's enum names the reasons that store
    /// initialization can fail.
    /// </summary>
    public enum InitializationFailureReason { }
    public enum PurchaseFailureReason { PaymentDeclined }
    public enum PurchaseProcessingResult { Complete }

    public interface IExtensionProvider { }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product item, PurchaseFailureReason r);
    }

    public class ProductDefinition
    {
        public string id;
        public ProductType type;
    }

    public class ProductMetadata
    {
        /// <summary>
        /// No store fills these in this stub, so every product keeps these defaults, while in Unity
        /// the store supplies the localized values.
        /// </summary>
        public string localizedPriceString = "-";
        public string isoCurrencyCode = "";
    }

    public class Product
    {
        public ProductDefinition definition = new ProductDefinition();
        public ProductMetadata metadata = new ProductMetadata();
        public bool availableToPurchase = true;
        public bool hasReceipt;
        public string receipt;
    }

    public class ProductCollection
    {
        public Product[] all;
        public Product WithID(string id) { return Array.Find(all, p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
    }

    public class StandardPurchasingModule
    {
        internal static IStoreListener listener;
        internal static StoreController controller;

        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }

        /// <summary>
        /// This is not part of Unity's API. It is a test entry that pays for a configured product
        /// and passes it to the listener's ProcessPurchase.
        /// </summary>
        public static void TestCompletePurchase(string id)
        {
            Product p = controller.products.WithID(id);
            p.hasReceipt = p.definition.type == ProductType.NonConsumable;
            p.receipt = "{\"Store\":\"Test\",\"Payload\":\"{\\\"json\\\":\\\"test\\\",\\\"signature\\\":\\\"\\\"}\"}";
            listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = p });
        }
    }

    public class ConfigurationBuilder
    {
        internal List<Product> products = new List<Product>();
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }
        public void AddProduct(string id, ProductType type)
        {
            products.Add(new Product { definition = new ProductDefinition { id = id, type = type } });
        }
    }

    internal class StoreController : IStoreController, IExtensionProvider
    {
        public ProductCollection products { get; set; }
        public void InitiatePurchase(Product product)
        {
            // In this stub every purchase fails at once with PaymentDeclined, while Unity opens
            // the store's payment flow and answers later.
            Debug.Log("Purchasing: " + product.definition.id + " not paid");
            StandardPurchasingModule.listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StandardPurchasingModule.listener = listener;
            StandardPurchasingModule.controller = new StoreController { products = new ProductCollection { all = builder.products.ToArray() } };
            // The listener's OnInitialized runs before Initialize returns, while Unity reports
            // initialization asynchronously.
            listener.OnInitialized(StandardPurchasingModule.controller, StandardPurchasingModule.controller);
        }
    }
}
