using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Real-money purchases. It opens the store on start and sends "products_updated" with the
/// store's products; "click_buy_product" asks the store to buy a pack, and only a paid answer
/// credits it (gold packs sized as RealShopView shows them, crystals 30, 70 or 110).
/// </summary>
public class PurchaseManager : MonoBehaviour, IStoreListener {
  public const string Gold1 = "com.dramerix.gold.1000";
  public const string Gold2 = "com.dramerix.gold.2100";
  public const string Gold3 = "com.dramerix.gold.3200";
  public const string Crystal1 = "com.dramerix.matr.1";
  public const string Crystal2 = "com.dramerix.matr.2";
  public const string Crystal3 = "com.dramerix.matr.3";

  /// <summary>
  /// In the order of RealShopView's price labels.
  /// </summary>
  private static readonly string[] productIds = { Gold1, Gold2, Gold3, Crystal1, Crystal2, Crystal3 };

  private IStoreController controller;

  private void Awake() {
    Messenger<string>.AddListener("click_buy_product", BuyProduct);
  }

  private void OnDestroy() {
    Messenger<string>.RemoveListener("click_buy_product", BuyProduct);
  }

  private void Start() {
    var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
    foreach (var id in productIds) {
      builder.AddProduct(id, ProductType.Consumable);
    }
    UnityPurchasing.Initialize(this, builder);
  }

  private void BuyProduct(string productId) {
    if (controller == null) {
      Debug.LogWarning("Purchase of " + productId + " asked before the store is ready");
      return;
    }
    controller.InitiatePurchase(productId);
  }

  public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
    this.controller = controller;
    Messenger<Product[]>.Broadcast("products_updated", controller.products.all, MessengerMode.DONT_REQUIRE_LISTENER);
  }

  public void OnInitializeFailed(InitializationFailureReason error) {
    Debug.LogWarning("Store initialization failed: " + error);
  }

  public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) {
    Credit(e.purchasedProduct.definition.id);
    return PurchaseProcessingResult.Complete;
  }

  public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) {
    Debug.Log("Purchase of " + product.definition.id + " failed: " + failureReason);
  }

  /// <summary>
  /// Gold packs are 10, 21 and 32 times the gold of the last completed mission, or 1000, 2100
  /// and 3200 before any mission is completed.
  /// </summary>
  private void Credit(string productId) {
    int missionGold = MissionManager.Link != null ? MissionManager.Link.GetGoldOnLastMissionComlite() : 0;
    switch (productId) {
      case Gold1:
        AddGold(missionGold > 0 ? missionGold * 10 : 1000);
        break;
      case Gold2:
        AddGold(missionGold > 0 ? missionGold * 21 : 2100);
        break;
      case Gold3:
        AddGold(missionGold > 0 ? missionGold * 32 : 3200);
        break;
      case Crystal1:
        AddCrystal(30);
        break;
      case Crystal2:
        AddCrystal(70);
        break;
      case Crystal3:
        AddCrystal(110);
        break;
      default:
        Debug.LogWarning("Unknown product " + productId);
        break;
    }
  }

  private void AddGold(int gold) {
    Messenger<int, ResourceOrigin>.Broadcast("add_gold_event", gold, ResourceOrigin.Purchased);
  }

  private void AddCrystal(int crystal) {
    Messenger<int, ResourceOrigin>.Broadcast("add_crystal_event", crystal, ResourceOrigin.Purchased);
  }
}
