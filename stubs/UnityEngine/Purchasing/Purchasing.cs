// Stand-in for UnityEngine.Purchasing (Unity IAP): a billing stand-in in the shape of Unity IAP's core. It initializes
// with the configured products (prices from Resources/IAPProductCatalog.json) and answers every purchase as unpaid
// (PaymentDeclined) on the next frame, unless a test has called UnityPurchasing.AnswerPaidForTests(true).
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine.Purchasing {
  public enum ProductType {
    Consumable = 0
  }

  public enum PurchaseProcessingResult {
    Complete = 0
  }

  public enum PurchaseFailureReason {
    ProductUnavailable = 2,
    PaymentDeclined = 5
  }

  public enum InitializationFailureReason {
    NoProductsAvailable = 1
  }

  public class ProductDefinition {
    public ProductDefinition(string id, ProductType type) {
      this.id = id;
      this.storeSpecificId = id;
      this.type = type;
    }

    public string id { get; private set; }
    public string storeSpecificId { get; private set; }
    public ProductType type { get; private set; }
  }

  public class ProductMetadata {
    public ProductMetadata(string priceString, string title) {
      localizedPriceString = priceString ?? "";
      localizedTitle = title ?? "";
    }

    public string localizedPriceString { get; private set; }
    public string localizedTitle { get; private set; }
  }

  public class Product {
    internal Product(ProductDefinition definition, ProductMetadata metadata, bool available) {
      this.definition = definition;
      this.metadata = metadata;
      this.availableToPurchase = available;
      this.transactionID = "";
    }

    public ProductDefinition definition { get; private set; }
    public ProductMetadata metadata { get; private set; }
    public bool availableToPurchase { get; private set; }
    public string transactionID { get; internal set; }
  }

  public class ProductCollection {
    readonly Product[] products;

    internal ProductCollection(Product[] products) { this.products = products; }

    public Product[] all { get { return (Product[])products.Clone(); } }

    public Product WithID(string id) {
      foreach (Product p in products) if (p.definition.id == id) return p;
      return null;
    }
  }

  public class PurchaseEventArgs {
    public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }

    public Product purchasedProduct { get; private set; }
  }

  public interface IExtensionProvider {
  }

  public interface IStoreController {
    ProductCollection products { get; }
    void InitiatePurchase(string productId);
  }

  public interface IStoreListener {
    void OnInitializeFailed(InitializationFailureReason error);
    PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
    void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    void OnInitialized(IStoreController controller, IExtensionProvider extensions);
  }

  public interface IPurchasingModule {
  }

  public class StandardPurchasingModule : IPurchasingModule {
    static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

    public static StandardPurchasingModule Instance() { return instance; }
  }

  public class ConfigurationBuilder {
    internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

    ConfigurationBuilder() {
    }

    public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) {
      // The purchasing modules are ignored in this stub, so no store is ever configured; in Unity,
      // these modules decide which stores the builder talks to.
      return new ConfigurationBuilder();
    }

    public ConfigurationBuilder AddProduct(string id, ProductType type) {
      products.RemoveAll(p => p.id == id);
      products.Add(new ProductDefinition(id, type));
      return this;
    }
  }

  public static class UnityPurchasing {
    static bool answerPaid;

    static UnityPurchasing() {
      Engine.Resetting += () => answerPaid = false;
    }

    /// <summary>Stand-in only, for tests: makes later purchases succeed (true) or be declined again (false).
    /// Engine.Reset sets it back to declined.</summary>
    public static void AnswerPaidForTests(bool paid) { answerPaid = paid; }

    internal static bool AnswersPaid { get { return answerPaid; } }

    /// <summary>Builds the products with their catalogue prices; the listener hears OnInitialized on the next frame
    /// (OnInitializeFailed(NoProductsAvailable) when no product was added).</summary>
    public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) {
      Dictionary<string, CatalogEntry> catalog = LoadCatalog();
      List<Product> list = new List<Product>();
      foreach (ProductDefinition d in builder.products) {
        CatalogEntry entry;
        catalog.TryGetValue(d.id, out entry);
        // Prices and titles come from the bundled catalogue here, not from a store, and every
        // product is marked available to purchase. An id missing from the catalogue gets empty
        // strings, because the default entry's null fields become "" in ProductMetadata.
        list.Add(new Product(d, new ProductMetadata(entry.price, entry.title), true));
      }
      if (list.Count == 0) {
        NextFrame.Post(() => listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable));
        return;
      }
      StoreController controller = new StoreController(listener, new ProductCollection(list.ToArray()));
      NextFrame.Post(() => listener.OnInitialized(controller, controller));
    }

    struct CatalogEntry {
      public string price;
      public string title;
    }

    /// <summary>Reads {"products":[{"id":"...","price":"0.99 $"}]} from the IAPProductCatalog resource.</summary>
    static Dictionary<string, CatalogEntry> LoadCatalog() {
      Dictionary<string, CatalogEntry> result = new Dictionary<string, CatalogEntry>();
      TextAsset asset = Resources.Load<TextAsset>("IAPProductCatalog");
      if (asset == null) {
        Debug.LogWarning("Purchasing: no IAPProductCatalog resource; prices are empty");
        return result;
      }
      try {
        using (JsonDocument doc = JsonDocument.Parse(asset.text)) {
          JsonElement products;
          if (doc.RootElement.TryGetProperty("products", out products) && products.ValueKind == JsonValueKind.Array) {
            foreach (JsonElement p in products.EnumerateArray()) {
              string id = Text(p, "id");
              if (string.IsNullOrEmpty(id)) continue;
              CatalogEntry e;
              e.price = Text(p, "price");
              e.title = Text(p, "title");
              result[id] = e;
            }
          }
        }
      } catch (JsonException ex) {
        Debug.LogError("Purchasing: IAPProductCatalog is not valid JSON: " + ex.Message);
      }
      return result;
    }

    static string Text(JsonElement e, string name) {
      JsonElement v;
      if (!e.TryGetProperty(name, out v)) return "";
      return v.ValueKind == JsonValueKind.String ? v.GetString() : v.ToString();
    }

    sealed class StoreController : IStoreController, IExtensionProvider {
      readonly IStoreListener listener;
      readonly ProductCollection collection;
      int transactions;

      public StoreController(IStoreListener listener, ProductCollection collection) {
        this.listener = listener;
        this.collection = collection;
      }

      public ProductCollection products { get { return collection; } }

      public void InitiatePurchase(string productId) {
        Product p = collection.WithID(productId);
        if (p == null) {
          Product unknown = new Product(new ProductDefinition(productId, ProductType.Consumable), new ProductMetadata("", ""), false);
          Debug.LogWarning("Purchasing: unknown product " + productId);
          NextFrame.Post(() => listener.OnPurchaseFailed(unknown, PurchaseFailureReason.ProductUnavailable));
          return;
        }
        InitiatePurchase(p);
      }

      /// <summary>Declined on the next frame, or — only after AnswerPaidForTests(true) — processed as paid.</summary>
      public void InitiatePurchase(Product product) {
        bool paid = AnswersPaid;
        Debug.Log("Purchasing: purchase of " + product.definition.id + (paid ? " paid (test answer)" : " declined"));
        NextFrame.Post(() => {
          if (paid) {
            transactions++;
            product.transactionID = "test-" + transactions;
            // The value that ProcessPurchase returns is ignored in this stub. In Unity, returning
            // Pending keeps the transaction open and delivers it again until
            // ConfirmPendingPurchase is called.
            listener.ProcessPurchase(new PurchaseEventArgs(product));
          } else {
            listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
          }
        });
      }
    }
  }
}
