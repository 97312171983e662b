/*
 * Shop panel for real-money purchases. Start fills the gold and crystal reward labels, and each
 * "products_updated" message fills the price labels. The buy buttons only broadcast
 * "click_buy_product" with a product identifier, and the purchase itself is left to whichever
 * listener handles it. The panel hides itself in Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public class RealShopView : PanelView
{

    [SerializeField]
    private UILabel GOLD_1;

    [SerializeField]
    private UILabel GOLD_2;

    [SerializeField]
    private UILabel GOLD_3;    

    [SerializeField]
    private UILabel CRYSTAL_1;

    [SerializeField]
    private UILabel CRYSTAL_2;

    [SerializeField]
    private UILabel CRYSTAL_3; 

    [SerializeField]
    private List<UILabel> realCostLabel = new List<UILabel>();

    private List<Product> products = new List<Product>();

    public override void Hide()
    {
        gameObject.SetActive(false);
    }

    public override void Show()
    {
        gameObject.SetActive(true);
    }

    void Awake()
    {
        Messenger<Product[]>.AddListener("products_updated", ProductsUpdated);
        Hide();
    }

    private void Start()
    {
        // Gold rewards scale with the gold from the last completed mission by 10, 21 and 32; with
        // 150 gold the labels read +1500, +3150 and +4800. Without such gold they show fixed
        // amounts, and crystal amounts are always fixed.
        if (MissionManager.Link.GetGoldOnLastMissionComlite() > 0)
        {
            this.GOLD_1.text = "+" + MissionManager.Link.GetGoldOnLastMissionComlite() * 10;
            this.GOLD_2.text = "+" + MissionManager.Link.GetGoldOnLastMissionComlite() * 21;
            this.GOLD_3.text = "+" + MissionManager.Link.GetGoldOnLastMissionComlite() * 32;
        }
        else
        {
            this.GOLD_1.text = "+" + 1000;
            this.GOLD_2.text = "+" + 2100;
            this.GOLD_3.text = "+" + 3200;
        }
           
        CRYSTAL_1.text = "+" + 30;
        CRYSTAL_2.text = "+" + 70;
        CRYSTAL_3.text = "+" + 110;
    }

    void OnDestroy()
    {
        Messenger<Product[]>.RemoveListener("products_updated", ProductsUpdated);

    }

    /// <summary>
    /// Prices are matched by position, so product i fills label i. Products beyond the label count
    /// are skipped, and labels without a product keep their text.
    /// </summary>
    private void ProductsUpdated(Product[] productsArray)
    {
        products = new List<Product>(productsArray);
        for (var i = 0; i < productsArray.Length; i++ )
        {
            if (realCostLabel.Count > i)
            {
                realCostLabel[i].text = productsArray[i].metadata.localizedPriceString;
            } 
        }
    }


    public void HideClickButton()
    {
        // Returns to the previously active window before hiding.
        Messenger<PANEL_TYPE>.Broadcast("switch_panel", PANEL_TYPE.LAST_ACTIV_WINDOW, MessengerMode.DONT_REQUIRE_LISTENER);
        Hide();
    }

    /// <summary>
    /// Each buy button sends only an identifier; this view does not add gold or crystals itself.
    /// </summary>
    public void ClickBuy1000()
    {
        Messenger<string>.Broadcast("click_buy_product", "com.dramerix.gold.1000", MessengerMode.DONT_REQUIRE_LISTENER);
    }

    public void ClickBuy2000()
    {
        Messenger<string>.Broadcast("click_buy_product", "com.dramerix.gold.2100", MessengerMode.DONT_REQUIRE_LISTENER);
    }

    public void ClickBuy3000()
    {
        Messenger<string>.Broadcast("click_buy_product", "com.dramerix.gold.3200", MessengerMode.DONT_REQUIRE_LISTENER);
    }

    public void ClickBuyCrystal1()
    {
        Messenger<string>.Broadcast("click_buy_product", "com.dramerix.matr.1", MessengerMode.DONT_REQUIRE_LISTENER);
    }

    public void ClickBuyCrystal2()
    {
        Messenger<string>.Broadcast("click_buy_product", "com.dramerix.matr.2", MessengerMode.DONT_REQUIRE_LISTENER);
    }

    public void ClickBuyCrystal3()
    {
        Messenger<string>.Broadcast("click_buy_product", "com.dramerix.matr.3", MessengerMode.DONT_REQUIRE_LISTENER);
    }
}
