// The menu scene (build index 0, "Menu"): its GameObjects, components and inspector values, as the
// scene file would hold them. Art is blank: named objects with empty widgets.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// MenuScene holds no state; Build creates every object of the menu scene from scratch on each
/// call, and the private builders only return the components that later panels or the main menu
/// controller need to reference.
/// </summary>
public static class MenuScene {
  /// <summary>
  /// Number of mission slots in one pack. BuildMissions uses it both to decide how many packs to
  /// make and to number the slots, and it is handed to MissionPanel as missionsInPack. For example,
  /// 23 missions give three packs with 30 slots in total.
  /// </summary>
  public const int MissionsInPack = 10;

  /// <summary>Builds the menu. Each root is built inactive and activated at the end, so every
  /// serialized field is set before Awake, as when Unity loads a scene.</summary>
  public static void Build() {
    // Singletons and managers. The asset manager wakes first: the others look assets up through it.
    GameObject assets = Kit.Go("MyAssetStaticManager", null, false);
    Kit.Settings(Kit.Add<MyAssetStaticManager>(assets), "Settings/MyAssetStaticManager");

    GameObject data = Kit.Go("DataHolder", null, false);
    Kit.Settings(Kit.Add<DataHolder>(data), "Settings/DataHolder");

    GameObject inventory = Kit.Go("InventoryHolder", null, false);
    Kit.Add<InventoryHolder>(inventory);

    GameObject missions = Kit.Go("MissionManager", null, false);
    MissionManager missionManager = Kit.Add<MissionManager>(missions);
    // The settings must be in place before the next line, because Level is computed from
    // listMission.Count at build time, not when SetPlayerData wakes.
    Kit.Settings(missionManager, "Settings/MissionManager");
    // The debug helper opens every mission of the list (its Level must not pass the list).
    Kit.Add<SetPlayerData>(missions, new { missions = missionManager, Level = missionManager.listMission.Count });

    GameObject playGames = Kit.Go("PlayGames", null, false);
    Kit.Placeholders(Kit.Add<PlayGamesScript>(playGames));

    GameObject purchases = Kit.Go("PurchaseManager", null, false);
    Kit.Add<PurchaseManager>(purchases);

    // List item templates: kept under an inactive holder, copied by NGUITools.AddChild.
    GameObject prefabs = Kit.Go("Prefabs", null, false);
    // The templates get no parent in Kit.Activate, so they stay inactive under the holder and
    // never run Awake themselves; only their copies do.
    GameObject moduleInventoryItem = Kit.Go("ModuleInventoryItem", prefabs);
    Kit.Placeholders(Kit.Add<ModuleInventoryItem>(moduleInventoryItem));
    GameObject shopModuleItem = Kit.Go("ShopModuleItem", prefabs);
    Kit.Placeholders(Kit.Add<ShopModuleItem>(shopModuleItem));
    GameObject interactionLabel = Kit.Go("InteractionLine", prefabs);
    // The interaction line carries four Count labels and four Bg sprites.
    Kit.Placeholders(Kit.Add<ModuleIteractionLabelData>(interactionLabel, new {
      countsLabel = Kit.Many<UILabel>(interactionLabel, "Count", 4),
      bgSprite = Kit.Many<UISprite>(interactionLabel, "Bg", 4)
    }));

    GameObject ui = Kit.Go("UI Root", null, false);
    // The three templates are passed down so the inventory, shop and interaction panels can hold
    // them as prefab fields.
    BuildUi(ui, moduleInventoryItem, shopModuleItem, interactionLabel);

    // The activation order follows the order above, with the asset manager first. The Prefabs
    // holder is left out on purpose, so it stays inactive.
    Kit.Activate(assets, data, inventory, missions, playGames, purchases, ui);
  }

  /// <summary>
  /// Builds every panel under UI Root. GiftByLevelView is built before the configure and shop
  /// panels because both take it as a field. MainMenuController is added only after all the panels
  /// it references exist.
  /// </summary>
  private static void BuildUi(GameObject ui, GameObject moduleInventoryItem, GameObject shopModuleItem, GameObject interactionLabel) {
    GameObject status = Kit.Go("StatusPanel", ui);
    GameObject admob = Kit.Go("AdmobButton", status);
    GameObject description = Kit.Go("Description", status);
    Kit.Placeholders(Kit.Add<StatusPanelView>(status, new {
      admobObj = admob, countReward = Kit.Widget<UILabel>("CountReward", admob),
      DescriptionObject = description, descriptionLabel = Kit.Widget<UILabel>("DescriptionLabel", description)
    }));

    GameObject menu = Kit.Go("MainMenu", ui);
    // This sprite lives under MainMenu but is handed to SkillConfigure below, so the skill panel
    // updates a widget outside its own subtree.
    UISprite activeSkill = Kit.Widget<UISprite>("ActiveSkillButton", menu);
    // Navigation buttons; the panels' own close buttons go back (PrototypeScene.CloseButtonClick,
    // ModuleShopPanel.CloseButtonClick, RealShopView.HideClickButton).
    Kit.Add<PanelSwitchButton>(Kit.Go("DesignsButton", menu), new { panel = PANEL_TYPE.PROTOTYPE });
    Kit.Add<PanelSwitchButton>(Kit.Go("ModuleShopButton", menu), new { panel = PANEL_TYPE.MODULE_SHOP });
    Kit.Add<PanelSwitchButton>(Kit.Go("RealShopButton", menu), new { panel = PANEL_TYPE.REAL_SHOP });

    // The gift view is shared by ModulePanel (in BuildConfigure), ModuleShopPanel and
    // MainMenuController, and they all hold the same instance.
    GiftByLevelView gifts = BuildGifts(ui);
    MissionPanel missionPanel = BuildMissions(ui);
    PrototypeScene prototypePanel = BuildPrototypes(ui);
    BuildConfigure(ui, gifts, moduleInventoryItem);
    ModuleShopPanel moduleShop = BuildModuleShop(ui, gifts, shopModuleItem);

    GameObject realShop = Kit.Go("RealShopPanel", ui);
    // Six Price labels.
    Kit.Placeholders(Kit.Add<RealShopView>(realShop, new { realCostLabel = Kit.Many<UILabel>(realShop, "Price", 6) }));

    GameObject skills = Kit.Go("SkillPanel", ui);
    // The three info objects in list follow the same order as the three button sprites: double
    // damage, stun, energy.
    Kit.Placeholders(Kit.Add<SkillConfigure>(skills, new {
      activSkillSprite = activeSkill,
      ddSprite = Kit.Widget<UISprite>("DoubleDamageButton", skills),
      sSprite = Kit.Widget<UISprite>("StunButton", skills),
      eSprite = Kit.Widget<UISprite>("EnergyButton", skills),
      list = new List<GameObject> { Kit.Go("DoubleDamageInfo", skills), Kit.Go("StunInfo", skills), Kit.Go("EnergyInfo", skills) }
    }));

    // MainMenuController is added last on MainMenu. The real shop is passed as the RealShopView
    // component that was added to realShop above.
    Kit.Add<MainMenuController>(menu, new {
      gifts = gifts,
      prototypePanel = prototypePanel,
      missionPanel = missionPanel,
      moduleShop = moduleShop,
      realShop = realShop.GetComponent<RealShopView>()
    });

    GameObject confirm = Kit.Go("ConfirmWindow", ui);
    Kit.Placeholders(Kit.Add<ConfirmWindow>(confirm));

    GameObject interaction = Kit.Go("ModuleInteractionWindow", ui);
    // The interaction window gets the inactive InteractionLine template as labelPrefab.
    Kit.Placeholders(Kit.Add<ModuleInteractionWindow>(interaction, new { labelPrefab = interactionLabel }));

    GameObject loading = Kit.Go("LoadingPanel", ui);
    Kit.Placeholders(Kit.Add<LoadingPanelView>(loading));

    GameObject tutorial = Kit.Go("Tutorial", ui);
    Kit.Add<TutorialPresenter>(tutorial);
    // The Tutorial object carries both TutorialPresenter and MenuTutorial.
    Kit.Placeholders(Kit.Add<MenuTutorial>(tutorial, new { FirstSceneName = "Level_1" }));
  }

  /// <summary>
  /// Builds the gift view with its plot (speaker textures and text) and gift subtrees. Its fields
  /// are filled first, and Kit.Settings and Kit.Placeholders are applied afterwards.
  /// </summary>
  private static GiftByLevelView BuildGifts(GameObject ui) {
    GameObject panel = Kit.Go("GiftPanel", ui);
    GameObject plot = Kit.Go("PlotObject", panel);
    GameObject gift = Kit.Go("GiftObject", panel);
    GameObject element = Kit.Go("ElementObject", gift);
    GiftByLevelView view = Kit.Add<GiftByLevelView>(panel, new {
      plotObject = plot,
      giftObject = gift,
      elementObject = element,
      leftTexture = Kit.Widget<UITexture>("LeftCharacter", plot),
      rightTexture = Kit.Widget<UITexture>("RightCharacter", plot),
      titleMessage = Kit.Widget<UILabel>("SpeakerName", plot),
      messageLabel = Kit.Widget<UILabel>("SpeakerText", plot),
      giftTypeOpenLabel = Kit.Widget<UILabel>("GiftOpenedLabel", gift),
      giftTypeTakeLabel = Kit.Widget<UILabel>("GiftTakenLabel", gift),
      moduleSprite = Kit.Widget<UISprite>("ModuleSprite", gift),
      crystalSprite = Kit.Widget<UISprite>("CrystalSprite", gift),
      basisSprite = Kit.Widget<UISprite>("BasisSprite", gift),
      giftDescription = Kit.Widget<UILabel>("GiftDescription", gift),
      elementsSprite = Kit.Many<UISprite>(element, "ElementSprite", 4)
    });
    Kit.Settings(view, "Settings/GiftByLevelView");
    Kit.Placeholders(view);
    return view;
  }

  private static MissionPanel BuildMissions(GameObject ui) {
    GameObject panel = Kit.Go("MissionPanel", ui);
    // This counts the same Mission asset list that Host.Start walks when it registers one battle
    // scene per level.
    int count = Kit.Assets<Mission>("Missions").Count;
    List<MissionPack> packs = new List<MissionPack>();
    // The p == 0 clause guarantees at least one pack even when there are no missions. Worked
    // cases: a count of 0 gives one pack; 10 gives one pack, because 1*10 < 10 fails; 11 gives two
    // packs. The last pack is always filled up to ten slots.
    for (int p = 0; p * MissionsInPack < count || p == 0; p++) {
      GameObject pack = Kit.Go("MissionPack" + (p + 1), panel);
      List<MissionItemViewNew> items = new List<MissionItemViewNew>();
      for (int slot = 0; slot < MissionsInPack; slot++) {
        // Slot names run across packs. Pack p=1, slot 0 becomes "Mission11".
        GameObject item = Kit.Go("Mission" + (p * MissionsInPack + slot + 1), pack);
        // Each slot has a LevelLabel and exactly three star objects.
        items.Add(Kit.Add<MissionItemViewNew>(item, new {
          levelLabel = Kit.Widget<UILabel>("LevelLabel", item),
          stars = new List<GameObject> { Kit.Go("Star1", item), Kit.Go("Star2", item), Kit.Go("Star3", item) }
        }));
      }
      packs.Add(Kit.Add<MissionPack>(pack, new { items = items }));
    }
    // MissionPanel receives the packs in order, together with the pack size used to build them.
    return Kit.Add<MissionPanel>(panel, new { packs = packs, missionsInPack = MissionsInPack });
  }

  /// <summary>
  /// Creates five ModuleItemViews named baseName1 to baseName5 under parent. The designs use it
  /// with "Module", and the configure panel uses it with "Slot".
  /// </summary>
  private static List<ModuleItemView> ModuleSlots(GameObject parent, string baseName) {
    List<ModuleItemView> slots = new List<ModuleItemView>();
    for (int i = 0; i < 5; i++) {
      ModuleItemView slot = Kit.Add<ModuleItemView>(Kit.Go(baseName + (i + 1), parent));
      Kit.Placeholders(slot);
      slots.Add(slot);
    }
    return slots;
  }

  private static PrototypeScene BuildPrototypes(GameObject ui) {
    GameObject panel = Kit.Go("PrototypePanel", ui);
    List<PrototypeItemView> designs = new List<PrototypeItemView>();
    // Nine designs, each with a new Prototype, four Glow sprites and its own five module slots.
    for (int i = 0; i < 9; i++) {
      GameObject design = Kit.Go("Design" + (i + 1), panel);
      PrototypeItemView view = Kit.Add<PrototypeItemView>(design, new {
        prototype = new Prototype(),
        elementSprites = Kit.Many<UISprite>(design, "Glow", 4),
        modolesView = ModuleSlots(design, "Module")
      });
      Kit.Placeholders(view);
      designs.Add(view);
    }
    PrototypeScene scene = Kit.Add<PrototypeScene>(panel, new { prototyps = designs });
    Kit.Placeholders(scene);
    return scene;
  }

  /// <summary>
  /// ModulePanel and PrototypeConfigure reference each other. modulePanel is created first so
  /// configure can take it, then conf is set on modulePanel afterwards, since one anonymous
  /// initializer cannot close the cycle.
  /// </summary>
  private static void BuildConfigure(GameObject ui, GiftByLevelView gifts, GameObject moduleInventoryItem) {
    GameObject root = Kit.Go("PrototypeConfigure", ui);

    GameObject upgrades = Kit.Go("UpgradePanel", root);
    // Three Upgrade labels.
    UpgradePanel upgradePanel = Kit.Add<UpgradePanel>(upgrades, new { upgradeLabels = Kit.Many<UILabel>(upgrades, "Upgrade", 3) });
    Kit.Placeholders(upgradePanel);

    GameObject modules = Kit.Go("ModulePanel", root);
    GameObject main = Kit.Go("MainModulePanel", modules);
    ModulePanel modulePanel = Kit.Add<ModulePanel>(modules, new {
      mainModulePanel = main,
      gridModule = Kit.Widget<UIGrid>("InventoryGrid", main),
      buttonLevelUp = Kit.Widget<UISprite>("LevelUpButton", modules),
      moduleItemPrefab = moduleInventoryItem,
      gifts = gifts
    });

    GameObject elements = Kit.Go("SelectElementView", root);
    // Five DamageFactor labels match the five borders, which are listed in the order None, Air,
    // Fire, Water, Earth.
    SelectElementView selectElement = Kit.Add<SelectElementView>(elements, new {
      valueList = Kit.Many<UILabel>(elements, "DamageFactor", 5),
      borderSpriteList = new List<UISprite> {
        Kit.Widget<UISprite>("NoneBorder", elements), Kit.Widget<UISprite>("AirBorder", elements),
        Kit.Widget<UISprite>("FireBorder", elements), Kit.Widget<UISprite>("WaterBorder", elements),
        Kit.Widget<UISprite>("EarthBorder", elements)
      }
    });
    Kit.Placeholders(selectElement);

    // Five SlotLine objects, matching the five Slot views made by ModuleSlots below.
    List<GameObject> lines = new List<GameObject>();
    for (int i = 0; i < 5; i++) {
      lines.Add(Kit.Go("SlotLine" + (i + 1), root));
    }
    PrototypeConfigure configure = Kit.Add<PrototypeConfigure>(root, new {
      listModules = ModuleSlots(root, "Slot"),
      selectModuleLines = lines,
      upgradePanel = upgradePanel,
      modulePanel = modulePanel,
      selectElementView = selectElement,
      elementSprite = Kit.Many<UISprite>(root, "ElementGlow", 2)
    });
    Kit.Placeholders(configure);
    // Placeholders for modulePanel runs only after conf is set, unlike the other components here,
    // which get placeholders right after they are added.
    Kit.Set(modulePanel, "conf", configure);
    Kit.Placeholders(modulePanel);
  }

  private static ModuleShopPanel BuildModuleShop(GameObject ui, GiftByLevelView gifts, GameObject shopModuleItem) {
    GameObject panel = Kit.Go("ModuleShopPanel", ui);
    GameObject window = Kit.Go("BuyModuleWindow", panel);
    GameObject relations = Kit.Go("Relationships", window);
    // The relationship visual has five Positive and five Negative sprites, plus its own UIWidget
    // added on the same object.
    ModRelationshipsVisual mrv = Kit.Add<ModRelationshipsVisual>(relations, new {
      positiveSprites = Kit.Many<UISprite>(relations, "Positive", 5),
      negativeSprites = Kit.Many<UISprite>(relations, "Negative", 5),
      myWidget = Kit.Add<UIWidget>(relations)
    });
    Kit.Placeholders(mrv);
    // The buy window is passed as shopModulePanel, and its labels, buttons and relationship visual
    // are all looked up inside that window, while the grid sits on the panel itself.
    ModuleShopPanel shop = Kit.Add<ModuleShopPanel>(panel, new {
      gifts = gifts,
      shopModuleItemPrefab = shopModuleItem,
      moduleGrid = Kit.Widget<UIGrid>("ShopGrid", panel),
      shopModulePanel = window,
      titleLabel = Kit.Widget<UILabel>("TitleLabel", window),
      descriptionLabel = Kit.Widget<UILabel>("DescriptionLabel", window),
      additionalDescriptionLabel = Kit.Widget<UILabel>("AdditionalDescriptionLabel", window),
      costLabel = Kit.Widget<UILabel>("CostLabel", window),
      buyButton = Kit.Widget<UISprite>("BuyButton", window),
      buyCrystalSprite = Kit.Widget<UISprite>("BuyCrystalSprite", window),
      mrv = mrv
    });
    return shop;
  }
}
