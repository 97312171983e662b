/*
 * Runs the module shop: a grid of level 1 module items, a detail window for the chosen module, and
 * a purchase flow paid in crystals. The item list is built in Start, which Unity runs on first
 * activation. ShowBuyModuleWindow is the single refresh point. It records the crystal count,
 * highlights the matching item, and fills in either a locked message or the texts, cost, buy
 * button and relationship icons. Both confirmed purchases and crystal increases call it again, so
 * the window reflects the new balance.
 */
using System.Collections.Generic;
using UnityEngine;

public class ModuleShopPanel : PanelView
{
    [SerializeField] private GiftByLevelView gifts;

    /// <summary>
    /// Holds the crystal balance from when the window was last filled; CrystalUpdate compares
    /// against it.
    /// </summary>
    private int saveCrystal;

    [SerializeField] private GameObject shopModuleItemPrefab;

    [SerializeField] private UIGrid moduleGrid;
    [SerializeField] private GameObject shopModulePanel;
    [SerializeField] private UILabel titleLabel;
    [SerializeField] private UILabel descriptionLabel;
    [SerializeField] private UILabel additionalDescriptionLabel;
    [SerializeField] private UILabel costLabel;
    [SerializeField] private UISprite buyButton;
    [SerializeField] private UISprite buyCrystalSprite;

    [SerializeField] private ModRelationshipsVisual mrv;

    /// <summary>
    /// Holds the module shown in the buy window; it is null after HideBuyModuleWindow and is left
    /// unchanged when a locked module is shown.
    /// </summary>
    private ModulePrototype saveModule;
    private List<ModulePrototype> modules = new List<ModulePrototype>();
    private List<ShopModuleItem> shopItems = new List<ShopModuleItem>();

    private void Awake()
    {
        HideBuyModuleWindow();
        Messenger<int>.AddListener("crystal_updated_event", CrystalUpdate);
        // Deactivating the panel here also delays Start, and with it InitModules, until the panel
        // is first shown.
        Hide();

    }

    void CrystalUpdate(int crystal)
    {
        // The window refreshes only when the balance has risen since it was filled and a module is
        // on show, as when the count goes from 40 to 55 crystals.
        if (gameObject.activeInHierarchy && saveCrystal < crystal && saveModule != null)
        {
            ShowBuyModuleWindow(saveModule);
        }
    }

    private void Start()
    {
        InitModules();
    }

    public override void Show()
    {
        gameObject.SetActive(true);
    }

    private void InitModules()
    {
        modules = new List<ModulePrototype>(ScriptableObjectDatabase.GetModuleByLevelS(1));
        modules.Sort(delegate(ModulePrototype emp1, ModulePrototype emp2)
        {
            if (gifts.GetLevelActivationModule(emp1) != gifts.GetLevelActivationModule(emp2))
                return gifts.GetLevelActivationModule(emp1).CompareTo(gifts.GetLevelActivationModule(emp2));
            return emp1.SpriteName.CompareTo(emp2.SpriteName);
        });

        #region ******************* GUI Repositioning ******************
        float width = Screen.width;
        float height = Screen.height;
        // This is the ratio of the short to the long screen side, never above 1. At 1920x1080 it
        // is 0.5625, which selects the larger sizes 186, 176 and 158; at 1024x768 it is 0.75,
        // which selects 130, 128 and 118.
        float k = width > height ? height / width : width / height; 
        moduleGrid.cellWidth = k > 0.7 ? 130 : 186;
        float s1 = k > 0.7 ? 128 : 176;
        float s2 = k > 0.7 ? 118 : 158;


        bool noActiveModuleNow = false;
        foreach (var module in modules)
        {
            var shopModuleItem = NGUITools.AddChild(moduleGrid.gameObject, shopModuleItemPrefab).GetComponent<ShopModuleItem>();
            shopModuleItem.Init(module, s1, s2);
            // Only the first activated module in sorted order is preselected and opened.
            if (MyAssetStaticManager.CheckModuleActivation(module) && !noActiveModuleNow)
            {
                // The item is selected directly because it joins shopItems only after this step,
                // so ShowBuyModuleWindow cannot find it.
                shopModuleItem.Select(true);
                noActiveModuleNow = true;
                ShowBuyModuleWindow(module);
            }
            shopModuleItem.ModuleClick += OnModuleShopClick;
            shopItems.Add(shopModuleItem);
        }
        moduleGrid.Reposition();

        #endregion
    }

    private void DeSelectAll()
    {
        foreach (var item in shopItems)
        {
            item.Select(false);
        }
    }

    private void ShowBuyModuleWindow(ModulePrototype module)
    {
        saveCrystal = InventoryHolder.Link.Crystals;
        DeSelectAll();

        foreach (var item in shopItems)
        {
            // Items are matched by SpriteName, and only the first match is highlighted.
            if (module != null && item.modulePrototype.SpriteName == module.SpriteName)
            {
                item.Select(true);
                break;
            }
        }

        shopModulePanel.SetActive(true);

        // A locked module shows a blocked message with no buy button or relationships, and the
        // method returns before saveModule is updated.
        if (!MyAssetStaticManager.CheckModuleActivation(module))
        {
            titleLabel.text = I2.Loc.ScriptLocalization.Get("modules/module_block_title");
            descriptionLabel.text = I2.Loc.ScriptLocalization.Get("modules/module_block_description");
            additionalDescriptionLabel.text = string.Empty;
            buyButton.gameObject.SetActive(false);
            mrv.HideAll();
            return;
        }
        buyButton.gameObject.SetActive(true);

        saveModule = module;

        titleLabel.text = I2.Loc.ScriptLocalization.Get("modules/module_title_" + module.SpriteName);
        descriptionLabel.text = I2.Loc.ScriptLocalization.Get("modules/module_description_" + module.SpriteName);

        var advancedDescription = I2.Loc.ScriptLocalization.Get("modules/module_advanced_description_" + module.SpriteName);
        if (!string.IsNullOrEmpty(advancedDescription)) 
            advancedDescription = advancedDescription.Replace("\\n", "\n");
        if (module is LevelUp || (module is CostDecrease))
            additionalDescriptionLabel.text = advancedDescription;
        else
            additionalDescriptionLabel.text = advancedDescription + "\n" +  I2.Loc.ScriptLocalization.Get("modules/module_title_cost_factor") + " [ff6666]" + module.AddOnCost * 100 + "%[-]";

        // The cost comes from MyAssetStaticManager by sprite name, and the buy button and crystal
        // icon switch to their inactive sprites when the balance cannot cover it.
        costLabel.text = MyAssetStaticManager.GetModuleCost(saveModule.SpriteName).ToString();
        buyButton.spriteName = InventoryHolder.Link.CanSpendCrystal(MyAssetStaticManager.GetModuleCost(saveModule.SpriteName)) ? "button_active" : "button_inactive";
        buyCrystalSprite.spriteName = InventoryHolder.Link.CanSpendCrystal(MyAssetStaticManager.GetModuleCost(saveModule.SpriteName)) ? "crystal_icon" : "no_crystal_icon";

        var partners = ScriptableObjectDatabase.GetModuleByLevelS(1);
        // The module itself is added to the level 1 list, and relationships are computed against
        // that set.
        partners.Add(module);

        mrv.SetRelationships(MyAssetStaticManager.Link.GetModuleCompound(module, partners));
        
    }

    public void HideBuyModuleWindow()
    {
        saveModule = null;
        shopModulePanel.SetActive(false);
    }

    public void BuyModuleClick()
    {
        Messenger<string , float>.Broadcast("Play_sound", "button", 0.2f);
        // Relies on saveModule, which ShowBuyModuleWindow sets right after showing the buy button.
        // Without enough crystals, the confirm window offers the real-money shop instead.
        if(InventoryHolder.Link.CanSpendCrystal(MyAssetStaticManager.GetModuleCost(saveModule.SpriteName)))
        {
            Messenger<System.Action, string>.Broadcast("show_confirm_window", ConfirmeAction, I2.Loc.ScriptLocalization.Get("modules/module_buy_confirm_title") + ": [33FFB7]" + I2.Loc.ScriptLocalization.Get("modules/module_title_" + saveModule.SpriteName) + "[-] ?");
        }
        else Messenger<System.Action, string>.Broadcast("show_confirm_window", ShowRealShop, I2.Loc.ScriptLocalization.Get("you_do_not_have_matrixes"));
    }

    private void ShowRealShop()
    {
        Messenger.Broadcast("ShowRealShop");
    }

    private void ConfirmeAction()
    { 
        Messenger<string , float>.Broadcast("Play_sound", "buy_upgrade", 0.2f);
        // Runs only after confirmation. The cost is sent as a negative amount, then the module is
        // added and the window is refilled for the new balance.
        Messenger<int>.Broadcast("spend_crystal_event", -MyAssetStaticManager.GetModuleCost(saveModule.SpriteName));
        Messenger<ModulePrototype>.Broadcast("add_module_prototype", saveModule);
        Messenger.Broadcast("BuyModule");
        ShowBuyModuleWindow(saveModule);
    }

    private void OnDestroy()
    {
        foreach (var item in shopItems)
        {
            item.ModuleClick -= OnModuleShopClick;
        }

        // The listener is removed here so that the Messenger no longer calls into a destroyed
        // panel.
        Messenger<int>.RemoveListener("crystal_updated_event", CrystalUpdate);
    }

    public override void Hide()
    {
        gameObject.SetActive(false);
    }

    private void OnModuleShopClick(ModulePrototype module)
    {
        ShowBuyModuleWindow(module);
    }

    public void CloseButtonClick()
    {
        // Returns to the previously active window before hiding this one.
        Messenger<PANEL_TYPE>.Broadcast("switch_panel", PANEL_TYPE.LAST_ACTIV_WINDOW);
        Hide();
    }

}
