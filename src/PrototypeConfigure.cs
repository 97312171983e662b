/*
 * Drives the prototype configuration panel, which opens when a "select_prototype" message arrives
 * and fills the basis label, basis sprite and module slots from the chosen prototype. It then
 * shows one of three editors: basis upgrades, a module slot or the element picker. The `select`
 * field records which editor was opened last, so a "BuyModule" or gold-added message can reopen
 * that editor and redraw it. Every click handler calls HideAll first, which clears highlights and
 * hides the child panels, and then shows its own editor. The listeners added in Awake are removed
 * in OnDestroy.
 */
using I2.Loc;
using System;
using System.Collections.Generic;
using UnityEngine;

public class PrototypeConfigure : MonoBehaviour
{
    private Prototype prototype;
    [SerializeField]
    private GameObject helpObject;   
    private THO_SELECT select;
    [SerializeField]
    private Texture selectBaseTexture;
    [SerializeField]
    private Texture deSelectBaseTexture;


    private const string select_element_sprite_name = "tuw_element_active_frame";

    private const string de_select_element_sprite_name = "tuw_element_noactive_frame";

    private const string select_module_sprite_name = "stw_active_mod_frame";

    private const string de_select_module_sprite_name = "stw_empty_mod_frame";

    [SerializeField]
    private UILabel basisNameLabel;

    [SerializeField]
    private UITexture selectBasisBorder;

    [SerializeField]
    private UITexture selectBasisLine;

    [SerializeField]
    private List<ModuleItemView> listModules = new List<ModuleItemView>();

    [SerializeField]
    private UpgradePanel upgradePanel;

    [SerializeField]
    private UISprite basisSprite;

    [SerializeField]
    private List<GameObject> selectModuleLines = new List<GameObject>();

    /// <summary>
    /// Compound entries for the selected module; SelectModule removes each entry it matches, so one
    /// entry marks at most one other slot.
    /// </summary>
    private List<MTrine<Type, Type, bool>> list = new List<MTrine<Type, Type, bool>>();

    /// <summary>
    /// Scratch list of the modules in non-empty slots, in slot order, rebuilt by SelectModule and
    /// InfoClick.
    /// </summary>
    private List<ModulePrototype> prototypes = new List<ModulePrototype>();

    /// <summary>
    /// Index in listModules of the selected slot, or -1 when no slot is selected.
    /// </summary>
    private int tempIndex = -1;    

    /// <summary>
    /// The slot clicked last, which BuyModule reuses to reopen the module editor.
    /// </summary>
    private ModuleItemView saveItem;

    private ModulePrototype temp;

    [SerializeField]
    private ModulePanel modulePanel;

    [SerializeField]
    private GameObject SelectElementLine;

    [SerializeField]
    private SelectElementView selectElementView;

    [SerializeField]
    private UISprite selectElementSprite;

    [SerializeField]
    private List<UISprite> elementSprite = new List<UISprite>();


    /// <summary>
    /// The panel is hidden at the end so it stays closed until a prototype is selected.
    /// </summary>
    private void Awake()
    {
        Messenger.AddListener("BuyModule", BuyModule);
        Messenger<Prototype, int>.AddListener("select_prototype", ShowPrototypePanel);
        Messenger<int, ResourceOrigin>.AddListener("add_gold_event", OnAddGold);
        Messenger.AddListener("CLOSE_PROTOTYPE", HidePanel);
        foreach (ModuleItemView item in listModules)
        {
            item.moduleItemClick += OnModePositionClick;          
        }

        HidePanel();
    }

    /// <summary>
    /// Gold changes redraw the open editor through BuyModule; the amount and the origin are not
    /// used.
    /// </summary>
    private void OnAddGold(int gold, ResourceOrigin resourceOrigin)
    {
        BuyModule();
    }

    /// <summary>
    /// Goes through the message rather than calling HidePanel, so every "CLOSE_PROTOTYPE" listener
    /// reacts, this one included.
    /// </summary>
    public void ClosePrototypeConfigure()
    {
        Messenger.Broadcast("CLOSE_PROTOTYPE", MessengerMode.DONT_REQUIRE_LISTENER);
    }

    /// <summary>
    /// Each helper called here also overwrites `select`, and SelectModule runs last, so `select`
    /// ends as MODULE; callers must set their own editor after this.
    /// </summary>
    private void DeSelectAll()
    {
        if (selectElementSprite != null)
        {
            selectElementSprite.color = Color.white;
        }
        SelectBasis(false);
        SelectElemen(false);
        SelectModule(-1);
        foreach (ModuleItemView item in listModules)
        {
            if (item != null)
            {
                item.Select = false;
            }
        }
    }

    public void HideHelpPanel()
    {
        helpObject.SetActive(false);
        // Stores the flag that ShowPrototypePanel checks, so help is not shown on later openings.
        PlayerPrefs.SetInt("help_is_show", 1);
    }

    private void HidePanel()
    {
        // Clears selections and child panels before deactivating, so the next opening does not
        // start with stale highlights.
        HideAll();
        gameObject.SetActive(false);
    }

    private void HideAll()
    {
        DeSelectAll();
        CloseElementPanelClick();
        modulePanel.Hide();
        upgradePanel.Hide();
    }

    private void ShowPrototypePanel(Prototype prototype, int index)
    {
        this.prototype = prototype;
        // A prototype without a basis is ignored and the panel stays as it was; `prototype` has
        // still been replaced.
        if (prototype.MyBasis != null)
        {
            basisNameLabel.text = MyAssetStaticManager.GetTitleBasis(prototype.MyBasis);
            gameObject.SetActive(true);
            for (var i = 0; i < listModules.Count; i++)
            {
                // Slots past the end of MyModes or with null entries start empty; with four views
                // and three modes, the fourth view gets null.
                if (prototype != null && prototype.MyModes.Length > i && prototype.MyModes[i] != null)
                {
                    listModules[i].InitModule(prototype.MyModes[i], i, index);
                }
                else
                {
                    listModules[i].InitModule(null, i, index);
                }
            }

            basisSprite.spriteName = MyAssetStaticManager.GetSpriteName(prototype);
            SetElementColor(prototype.MyElement.EType);
            Messenger<PANEL_TYPE>.Broadcast("switch_panel", PANEL_TYPE.UPGRADE, MessengerMode.DONT_REQUIRE_LISTENER);
            // Opens the basis editor by default each time a prototype is shown.
            BasisClick();
            // Help appears on every opening until HideHelpPanel stores the flag.
            if (PlayerPrefs.GetInt("help_is_show", 0) == 0)
            {
                helpObject.SetActive(true);
                NGUITools.BringForward(helpObject);
            }
            else
            {
                helpObject.SetActive(false);
            }
        }
    }

    private void OnDestroy()
    {
        Messenger.RemoveListener("CLOSE_PROTOTYPE", HidePanel);
        Messenger.RemoveListener("BuyModule", BuyModule);
        Messenger<int, ResourceOrigin>.RemoveListener("add_gold_event", OnAddGold);
        Messenger<Prototype, int>.RemoveListener("select_prototype", ShowPrototypePanel);
        foreach (ModuleItemView item in listModules)
        {
            item.moduleItemClick -= OnModePositionClick;                     
        }
    }

    /// <summary>
    /// UpdateUpgrades runs before HideAll hides the upgrade panel, and Show follows. SelectBasis
    /// comes last, so `select` ends as BASIS after HideAll has set it to MODULE.
    /// </summary>
    public void BasisClick()
    {
        Messenger<WindowType, bool>.Broadcast("window_open", WindowType.UPGRADE, true, MessengerMode.DONT_REQUIRE_LISTENER);
        upgradePanel.UpdateUpgrades(prototype);
        HideAll();
        upgradePanel.Show();
        SelectBasis(true);
    }

    private void SelectBasis(bool select)
    {
        switch (select)
        {
            case true:
                selectBasisBorder.mainTexture = selectBaseTexture;
                break;
            default:
                selectBasisBorder.mainTexture = deSelectBaseTexture;
                break;
        }
        // Set whether the basis is being selected or deselected, which is why DeSelectAll also
        // changes it.
        this.select = THO_SELECT.BASIS;
        selectBasisLine.gameObject.SetActive(select);
    }

    /// <summary>
    /// Runs only while the panel is active and redraws whichever editor `select` names; for MODULE
    /// it reopens the slot stored in saveItem.
    /// </summary>
    private void BuyModule()
    {
        if (gameObject.activeInHierarchy)
        {
            Debug.LogError("Select: " + select);
            switch (select)
            {
                case THO_SELECT.BASIS: BasisClick(); break;
                case THO_SELECT.MODULE:
                    OnModePositionClick(saveItem);
                    break;
                case THO_SELECT.ELEMENT:
                    SelectElemen(true);
                    break;
            }
        }
    }

    /// <summary>
    /// HideAll resets `select` and tempIndex, then SelectModule marks this slot again; an item not
    /// in listModules gives IndexOf -1, which leaves no slot selected.
    /// </summary>
    public void OnModePositionClick(ModuleItemView item)
    {
        saveItem = item;
        HideAll();
        SelectModule(listModules.IndexOf(item));
        modulePanel.Show();
        modulePanel.SelectModule(item);
    }

    /// <summary>
    /// Highlights the slot and recomputes compounds without opening the module editor.
    /// </summary>
    public void SelectDopModule(ModuleItemView item)
    {
        SelectModule(listModules.IndexOf(item));
    }

    /// <summary>
    /// Collects the filled slots in order and finds the first one whose sprite name matches the
    /// selected module. It builds the description from that position in a levelled-up copy and
    /// counts how many slots share the sprite name. For slots [A, empty, A, B] with slot 2
    /// selected, prototypes is [A, A, B], index is 0 and countInTemplate is 2.
    /// </summary>
    public void InfoClick()
    {
        // An empty slot has no module to describe.
        if (tempIndex != -1 && listModules[tempIndex].module != null)
        {
            prototypes.Clear();
            foreach (ModuleItemView item in listModules)
            {
                if (item.module != null)
                {
                    prototypes.Add(item.module);
                }
            }
            // LevelUpModules takes the list by ref, so it gets a new list and prototypes stays as
            // gathered for the count below.
            List<ModulePrototype> copy = new List<ModulePrototype>(prototypes);
            int index = -1;
            foreach (ModulePrototype item in copy)
            {
                index++;               
                if (item.SpriteName == listModules[tempIndex].module.SpriteName)
                {
                    break;
                }               
            }
            LevelUp.LevelUpModules(ref copy);
            string str = MyAssetStaticManager.Link.GetModuleCompoundString(copy[index], copy);
            int countInTemplate = 0;
            foreach (ModulePrototype item in prototypes)
            {
                if (item.SpriteName == listModules[tempIndex].module.SpriteName)
                {
                    countInTemplate++;
                }
            }
            Messenger<string, int>.Broadcast("show_iteraction_module_window", str, countInTemplate, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    /// <summary>
    /// Resets the slot lines, gathers the filled slots and asks for the selected module's compound
    /// entries against them. Each other filled slot then takes the first entry whose Second equals
    /// its module's runtime type and applies Third. Slots with no match keep their earlier compound
    /// state. With i = -1 the list stays empty, so this only deselects.
    /// </summary>
    private void SelectModule(int i = -1)
    {
        select = THO_SELECT.MODULE;
        foreach (GameObject item in selectModuleLines)
        {
            item.SetActive(false);
        }
        list.Clear();
        prototypes.Clear();
        tempIndex = i;
        if (i != -1)
        {
            selectModuleLines[i].gameObject.SetActive(true);            
            foreach (ModuleItemView item in listModules)
            {
                if (item.module != null)
                {
                    prototypes.Add(item.module);
                }
            }
            if (listModules[i].module != null)
            {
                list = new List<MTrine<Type, Type, bool>>(MyAssetStaticManager.Link.GetModuleCompound(listModules[i].module, prototypes));
            }
        }
        for (int j = 0; j < listModules.Count; j++)
        {
            if (i == j)
            {
                continue;
            }
            listModules[j].Select = false;
            if (listModules[j].module != null)
            {
                foreach (MTrine<Type, Type, bool> item in list)
                {
                    if (listModules[j].module.GetType() == item.Second)
                    {
                        listModules[j].SetCompound(item.Third);
                        // Removing during foreach is allowed here only because the break leaves
                        // the loop before the enumerator moves again.
                        list.Remove(item);
                        break;
                    }
                }
            }
        }
    }

    public void CloseElementPanelClick()
    {
    }   

    /// <summary>
    /// Sets `select` to ELEMENT in both cases. When showing, the view gets the prototype's element
    /// and the inventory counts of the four elements.
    /// </summary>
    private void SelectElemen(bool select)
    {
        this.select = THO_SELECT.ELEMENT;
        SelectElementLine.SetActive(select);
        selectElementSprite.spriteName = select ? "tuw_element_active_frame" : "tuw_element_inactive_frame";
        if (select)
        {
            selectElementView.Show();
            selectElementView.InitData(prototype.MyElement, InventoryHolder.Link.GetElementCountByType(ElementType.Fire), InventoryHolder.Link.GetElementCountByType(ElementType.Air),
                InventoryHolder.Link.GetElementCountByType(ElementType.Water), InventoryHolder.Link.GetElementCountByType(ElementType.Earth));
        }
        else
        {
            selectElementView.Hide();
        }
    }

    /// <summary>
    /// Every glow sprite gets the same tint, taken from the given element type.
    /// </summary>
    private void SetElementColor(ElementType type)
    {
        foreach (var item in elementSprite)
        {
            item.color = MyAssetStaticManager.GetEmmisionTowerColor(type);
        }
    }

    /// <summary>
    /// HideAll runs first, so `select` ends as ELEMENT and not MODULE.
    /// </summary>
    public void OnElementClick()
    {
        HideAll();
        SelectElemen(true);
    }

    /// <summary>
    /// Swaps the prototype's element with one from the inventory. The error sound plays and nothing
    /// changes when the new element is not in stock or equals the current one; None skips this
    /// check and just removes the current element. For a Fire prototype given Water with one Water
    /// in stock, Water leaves the inventory, Fire returns, the prototype becomes Water, and the
    /// view and tint are redrawn.
    /// </summary>
    public void SetElement(Element element = null)
    {
        if (prototype != null && element != null)
        {
            if (element.EType != ElementType.None)
            {
                if (InventoryHolder.Link.GetElementCountByType(element.EType) < 1 || element.EType == prototype.MyElement.EType)
                {
                    Messenger<string, float>.Broadcast("Play_sound", "bubble_red_tap", 0.2f, MessengerMode.DONT_REQUIRE_LISTENER);
                    return;
                }
            }
            if (element.EType != ElementType.None)
            {
                Messenger<Element>.Broadcast("remove_element_in_inventory", element, MessengerMode.DONT_REQUIRE_LISTENER);
            }

            if (prototype.MyElement != null && prototype.MyElement.EType != ElementType.None)
            {
                Messenger<Element>.Broadcast("add_element_to_inventory", prototype.MyElement, MessengerMode.DONT_REQUIRE_LISTENER);
            }

            // Sent before the assignment below, so listeners can still read the previous element
            // from the prototype.
            Messenger<Prototype, Element>.Broadcast("element_in_prototype_updated", prototype, element, MessengerMode.DONT_REQUIRE_LISTENER);

            prototype.MyElement = element;
            Messenger<string, float>.Broadcast("Play_sound", "button", 0.2f, MessengerMode.DONT_REQUIRE_LISTENER);
            selectElementView.InitData(prototype.MyElement, InventoryHolder.Link.GetElementCountByType(ElementType.Fire), InventoryHolder.Link.GetElementCountByType(ElementType.Air),
                InventoryHolder.Link.GetElementCountByType(ElementType.Water), InventoryHolder.Link.GetElementCountByType(ElementType.Earth));
            SetElementColor(prototype.MyElement.EType);
        }
    }
}
