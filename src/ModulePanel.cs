/*
 * Drives the module picking window for one slot of a prototype. SelectModule records the chosen
 * ModuleItemView, fills the title, description, level and level-up labels, and rebuilds the grid
 * of inventory modules. Clicking one of those modules swaps it into the slot through
 * OnInventoryModuleClick, which returns the old module to the inventory and calls SelectModule
 * again. LevelUpButtonClick buys the next level with gold and reselects the same slot to refresh
 * the view. Inventory, gold and sound changes go out as Messenger broadcasts.
 */
using System.Collections;
using UnityEngine;

public class ModulePanel : PanelView
{

    [SerializeField] private GameObject mainModulePanel;
    [SerializeField] private UILabel titleLabel;
    [SerializeField] private UILabel descriptionLabel;
    [SerializeField] private UILabel costLevelUpLabel;
    [SerializeField] private UISprite buttonLevelUp;
    [SerializeField] private UISprite goldSprite;
    [SerializeField] private UILabel LevelLabel;
    [SerializeField] private UILabel dataLabel;
    [SerializeField] private UILabel shortDescription;

    [SerializeField] private GameObject moduleItemPrefab;
    [SerializeField] private UIGrid gridModule;

    /// <summary>
    /// This is the slot being edited; SelectModule sets it and leaves it unchanged when called with
    /// null.
    /// </summary>
    private ModuleItemView item;
    [SerializeField] private GameObject infoButton;
    [SerializeField] private PrototypeConfigure conf;

    [SerializeField] private GiftByLevelView gifts;

    /// <summary>
    /// SelectModule looks up this next level of the selected module, and LevelUpButtonClick buys
    /// it.
    /// </summary>
    private ModulePrototype nextLevel;

    private void ClearGrid()
    {
        foreach (var it in mainModulePanel.GetComponentsInChildren<ModuleInventoryItem>())
        {
            it.ModulePrototypeClick -= OnInventoryModuleClick;
            // The handler is removed before destruction so that no destroyed item stays attached
            // to this panel.
            Destroy(it.gameObject);
        }
        // Destroy takes effect only after the current frame's update, so this layout pass can
        // still count the removed items; GridRepositionCoroutine lays the grid out again later.
        gridModule.Reposition();
    }

    public void LevelUpButtonClick()
    {
        // The sound plays whether or not the purchase goes ahead.
        Messenger<string, float >.Broadcast("Play_sound", "buy_upgrade", 0.2f);
        if (nextLevel != null && item != null && item.module != null && InventoryHolder.Link.CanSpendGold(item.module.levelUpCost))
        {
            Messenger<ModulePrototype>.Broadcast("add_module_prototype", nextLevel);
            Messenger<int>.Broadcast("spend_gold_event", -item.module.levelUpCost);
            item.SetNewModule(nextLevel);
            // Reselecting refreshes the labels, the cost and the grid for the upgraded module.
            SelectModule(item);
        }
        else Messenger<System.Action, string>.Broadcast("show_confirm_window", ShowRealShop, I2.Loc.ScriptLocalization.Get("you_do_not_have_money"));
    }

    private void ShowRealShop()
    {
        Messenger.Broadcast("ShowRealShop");
    }

    public void ClearModClick()
    {
        Messenger<string , float>.Broadcast("Play_sound", "bubble_red_tap", 0.2f);
        OnInventoryModuleClick(null);
    }

    public void OnInventoryModuleClick(ModulePrototype modulePrototype)
    {
        if (item != null)
        {
            if (item.module != null)
            {
                // The module leaving the slot goes back to the inventory first, so neither swaps
                // nor clears lose it; a null argument clears the slot.
                Messenger<ModulePrototype>.Broadcast("add_module_prototype", item.module);
            }
            item.SetNewModule(modulePrototype);
        }
        ClearGrid();
        if (conf != null) conf.SelectDopModule(item);
        SelectModule(item);
    }

    public void OnModuleClick(ModuleItemView item, PrototypeItemView prototype)
    {

        Debug.LogError(prototype.IsBlock);
        // Slots of a blocked prototype cannot be selected.
        if(prototype.IsBlock) return;
        SelectModule(item);
    }

    public void SelectModule(ModuleItemView item)
    {

        if (item != null)
        {
            this.item = item;
            this.item.Select = true;
        }
        if (item != null && item.module != null)
        {
            LevelLabel.text = I2.Loc.ScriptLocalization.Get("level") + " " + item.module.level;
            shortDescription.text = I2.Loc.ScriptLocalization.Get("modules/module_description_" + item.module.SpriteName);
            var advancedDescription = I2.Loc.ScriptLocalization.Get("modules/module_advanced_description_" + item.module.SpriteName);
            // Localized texts hold line breaks as a literal backslash followed by n, and these are
            // turned into real newlines here.
            if (!string.IsNullOrEmpty(advancedDescription)) advancedDescription = advancedDescription.Replace("\\n", "\n");
            // LevelUp and CostDecrease modules leave out the cost factor line; for other modules
            // an AddOnCost of 0.25 shows as "25%" in the [ff6666] colour.
            if (item.module is LevelUp || (item.module is CostDecrease))
                dataLabel.text = advancedDescription;
            else
                dataLabel.text = advancedDescription + "\n" + I2.Loc.ScriptLocalization.Get("modules/module_title_cost_factor") + " [ff6666]" + item.module.AddOnCost * 100 + "%[-]";

            titleLabel.text = I2.Loc.ScriptLocalization.Get("modules/module_title_" + item.module.SpriteName);
            descriptionLabel.text = I2.Loc.ScriptLocalization.Get("modules/module_description_" + item.module.SpriteName);

            nextLevel = ScriptableObjectDatabase.GetModuleS(item.module.SpriteName, item.module.level + 1);
            // The button shows only when the database returns a strictly higher level that is
            // below 6.
            buttonLevelUp.gameObject.SetActive(nextLevel.level > item.module.level && nextLevel.level < 6);

            buttonLevelUp.spriteName = InventoryHolder.Link.CanSpendGold(item.module.levelUpCost) ? "button_active" : "button_inactive";
            goldSprite.spriteName = InventoryHolder.Link.CanSpendGold(item.module.levelUpCost) ? "money_icon" : "no_money_icon";
            costLevelUpLabel.text = item.module.levelUpCost + string.Empty;
            infoButton.SetActive(true);
        }
        else
        {
            LevelLabel.text = string.Empty;
            shortDescription.text = string.Empty;
            dataLabel.text = string.Empty;
            titleLabel.text = I2.Loc.ScriptLocalization.Get("modules/module_title_None");
            descriptionLabel.text = I2.Loc.ScriptLocalization.Get("modules/module_description_None");
            buttonLevelUp.gameObject.SetActive(false);
            infoButton.SetActive(false);
        }
        Messenger<WindowType, bool>.Broadcast("window_open", WindowType.MODULE_PICK, true);
        mainModulePanel.gameObject.SetActive(true);
        // This is read before ClearGrid and decides whether an empty first cell is added, which
        // lets the player clear a filled slot.
        var isModuleSelect = item != null && item.module != null;
        ClearGrid();


        if (isModuleSelect)
        {
            var moduleInventoryItem = NGUITools.AddChild(gridModule.gameObject, moduleItemPrefab).GetComponent<ModuleInventoryItem>();
            moduleInventoryItem.Init(null);
            moduleInventoryItem.ModulePrototypeClick += OnInventoryModuleClick;

        }

        // Sorts the shared inventory list in place: by activation level ascending, then by sprite
        // name, then by level descending. Two same-named modules at levels 2 and 3 therefore list
        // level 3 first.
        InventoryHolder.Link.inventoryModule.Sort(delegate(ModulePrototype emp1, ModulePrototype emp2)
        {
            if(gifts.GetLevelActivationModule(emp1) != gifts.GetLevelActivationModule(emp2))
                return gifts.GetLevelActivationModule(emp1).CompareTo(gifts.GetLevelActivationModule(emp2));
            if(emp1.SpriteName != emp2.SpriteName)
                return emp1.SpriteName.CompareTo(emp2.SpriteName);
            return emp2.level.CompareTo(emp1.level);
        });

        foreach (var moduleProto in InventoryHolder.Link.inventoryModule)
        {
            var moduleInventoryItem = NGUITools.AddChild(gridModule.gameObject, moduleItemPrefab).GetComponent<ModuleInventoryItem>();
            moduleInventoryItem.Init(moduleProto);
            moduleInventoryItem.ModulePrototypeClick += OnInventoryModuleClick;
        }

        // The grid is laid out again after the end of the frame, when the destroyed cells are
        // gone.
        StartCoroutine(GridRepositionCoroutine());

    }

    IEnumerator GridRepositionCoroutine()
    {
        yield return new WaitForEndOfFrame();
        gridModule.Reposition();
    }

    public override void Show()
    {
        gameObject.SetActive(true);
    }

    public override void Hide()
    {
        gameObject.SetActive(false);
    }
}
