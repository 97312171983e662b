/*
 * Holds serialized game asset lists (modules, bases, upgrades, upgrade trees, cost tables, unit
 * stat pools, skills) and answers lookups on them through the static Link instance. Link is set in
 * Awake, and every static helper reads Link's lists, so Awake must run before any of them is
 * called. The two compound methods send a module to the CalculateEffects of whichever module
 * subclass it matches. GetModuleCost counts the copies the player already holds to choose a price
 * from a tier table. The basis-name switches turn a tower basis into a localized title, a sprite
 * name or a prefab name.
 */
using System.Collections.Generic;
using System;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Linq;

public class MyAssetStaticManager : MonoBehaviour {
  /// <summary>
  /// Set by the first instance's Awake; static methods dereference it, so a call made before Awake
  /// throws a NullReferenceException.
  /// </summary>
  public static MyAssetStaticManager Link = null;
  public ModulePrototype testMod = null;

  /// <summary>
  /// Emission colors returned by GetEmmisionTowerColor, with RGBA components in the 0..1 range.
  /// </summary>
  private static Color AirColor = new Color(1f, 0.643f, 0f, 1f);
  private static Color EarthColor = new Color(0f, 1f, 0.047f, 1f);
  private static Color FireColor = new Color(1f, 0f, 0.392f, 1f);
  private static Color NoneColor = Color.white;
  private static Color WaterColor = new Color(0f, 0.463f, 1f, 1f);

  /// <summary>
  /// Searched by GetSkill; an empty list makes GetSkill return null.
  /// </summary>
  public List<SkillData> skills = new List<SkillData>();
  public List<ModulePrototype> allModules = new List<ModulePrototype>();

  [SerializeField]
  private List<Basis> allBasis = new List<Basis>();

  [SerializeField]
  private List<Upgrade> allUpgrade = new List<Upgrade>();

  [SerializeField]
  private List<UpgradeTree> upgradeList = new List<UpgradeTree>();

  /// <summary>
  /// Price table indexed by how many copies of a module the player already has; once that count
  /// reaches the end of the list, the last entry is reused. Applies to every module name not listed
  /// in GetModuleCost's tier-two cases.
  /// </summary>
  [SerializeField]
  public List<int> costTear1 = new List<int>();

  /// <summary>
  /// Same indexing as costTear1, used for the module names in GetModuleCost's tier-two cases.
  /// </summary>
  [SerializeField]
  public List<int> costTear2 = new List<int>();

  public const string LockModuleSpriteName = "lock_module";

  /// <summary>
  /// Looked up by asset name in GetUnitStatsPoolByLevel.
  /// </summary>
  public List<UnitStatsPool> unitStatsPoolList = new List<UnitStatsPool>();

  /// <summary>
  /// Compounds testMod with every level-1 module and logs each resulting type pair and flag through
  /// Debug.LogError.
  /// </summary>
  public void TestWithTestMod() {
    var mods = ScriptableObjectDatabase.GetModuleByLevelS(1);

    List<MTrine<Type, Type, bool>> staticList = GetModuleCompound(testMod, mods);
    foreach (var item in staticList) {
      Debug.LogError(item.First.FullName + " " + item.Second.FullName + " " + item.Third);      
    }
  }
  /// <summary>
  /// Calls the CalculateEffects overload of the module subclass that mod matches and returns the
  /// type-pair list it writes out. Each matching branch overwrites staticList, so if mod matched
  /// several checks, the last one decides the result. A LevelUp or an unmatched type returns the
  /// new empty list. modsToCompound must not be null, because ToArray is called on it.
  /// </summary>
  public List<MTrine<Type, Type, bool>> GetModuleCompound(ModulePrototype mod, List<ModulePrototype> modsToCompound) {
    List<MTrine<Type, Type, bool>> staticList = new List<MTrine<Type, Type, bool>>();

    // Receives the text output of CalculateEffects, which this method does not return.
    List<string> emptyList = new List<string>();
    if (mod is OnHitModule) {
      (mod as OnHitModule).CalculateEffects(modsToCompound.ToArray(), out emptyList, out staticList);
    }

    if (mod is OnHitBuffModule) {
      (mod as OnHitBuffModule).CalculateEffects(modsToCompound.ToArray(), out emptyList, out staticList);
    }

    if (mod is BaseBonusModule) {
      (mod as BaseBonusModule).CalculateEffects(modsToCompound.ToArray(), out emptyList, out staticList);
    }

    if (mod is OnKillModule) {
      (mod as OnKillModule).CalculateEffects(modsToCompound.ToArray(), out emptyList, out staticList);
    }

    if (mod is AOEOnKillModule) {
      (mod as AOEOnKillModule).CalculateEffects(modsToCompound.ToArray(), out emptyList, out staticList);
    }

    // AddAttacksModule's overload takes four extra arguments, passed here as null.
    if (mod is AddAttacksModule) {
      (mod as AddAttacksModule).CalculateEffects(modsToCompound.ToArray(), out emptyList, null, null, null, null, out staticList);
    }

    if (mod is StaticBonusModule) {
      (mod as StaticBonusModule).CalculateEffects(modsToCompound.ToArray(), out emptyList, out staticList);
    }

    if (mod is LevelUp) {
      return staticList;
    }

    return staticList;
  }
  /// <summary>
  /// Uses the same dispatch as GetModuleCompound but returns text: a LevelUp's interaction string,
  /// otherwise the first string CalculateEffects produced, or an empty string when it produced
  /// none.
  /// </summary>
  public string GetModuleCompoundString(ModulePrototype mod, List<ModulePrototype> modsToCompound) {
    List<MTrine<Type, Type, bool>> staticList = new List<MTrine<Type, Type, bool>>();

    List<string> emptyList = new List<string>();
    if(mod is OnHitModule) {
      (mod as OnHitModule).CalculateEffects(modsToCompound.ToArray(), out emptyList, out staticList);
    }

    if (mod is OnHitBuffModule) {
      (mod as OnHitBuffModule).CalculateEffects(modsToCompound.ToArray(), out emptyList, out staticList);
    }

    if (mod is BaseBonusModule) {
      (mod as BaseBonusModule).CalculateEffects(modsToCompound.ToArray(), out emptyList, out staticList);
    }

    if (mod is OnKillModule) {
      (mod as OnKillModule).CalculateEffects(modsToCompound.ToArray(), out emptyList, out staticList);
    }

    if (mod is AOEOnKillModule) {
      (mod as AOEOnKillModule).CalculateEffects(modsToCompound.ToArray(), out emptyList, out staticList);
    }

    if (mod is AddAttacksModule) {
      (mod as AddAttacksModule).CalculateEffects(modsToCompound.ToArray(), out emptyList, null, null, null, null, out staticList);
    }

    if (mod is StaticBonusModule) {
      (mod as StaticBonusModule).CalculateEffects(modsToCompound.ToArray(), out emptyList, out staticList);
    }

    // The LevelUp check returns before emptyList is read, so a LevelUp result ignores any text
    // collected above.
    if (mod is LevelUp) {
      var localeModuleList = modsToCompound.ToList();
      return (mod as LevelUp).GetInteractionString(localeModuleList.ToArray());
    }

    // Only the first line of produced text is returned.
    if (emptyList.Count > 0) {
      return emptyList[0];
    }

    return string.Empty;
  }

  /// <summary>
  /// Linear search by type. Returns null when the list is empty and skills[0] when no type matches,
  /// so a miss looks the same as a match on the first skill.
  /// </summary>
  public SkillData GetSkill(SkillType type) {
    if(skills.Count == 0) {
      return null;
    }

    foreach (var skill in skills) {
      if (skill.type == type) {
        return skill;
      }
    }

    return skills[0];
  }

  /// <summary>
  /// Returns the upgrades at index level in the first upgrade tree, or a new empty list when level
  /// is past the end of that tree. An empty upgradeList or a negative level throws.
  /// </summary>
  public static List<Upgrade> GetUpgradesByLevelBasis(Basis basis, int level) {
    UpgradeTree upTree = null;
    upTree = Link.upgradeList[0];
    if (upTree != null && upTree.list.Count > level) {
      return upTree.list[level].list;
    }
    else {
      return new List<Upgrade>();
    }

  }

  /// <summary>
  /// Same lookup as GetUpgradesByLevelBasis but returns that level's Cost, or 0 when level is past
  /// the end of the tree.
  /// </summary>
  public static int GetCostUpgradesByLevelBasis(Basis basis, int level) {
    UpgradeTree upTree = null;
    upTree = Link.upgradeList[0];
    if (upTree != null && upTree.list.Count > level) {
      return upTree.list[level].Cost;
    }
    else {
      return 0;
    }
  }

  /// <summary>
  /// The first instance registers itself as Link. Later instances destroy only this component and
  /// leave their GameObject alive.
  /// </summary>
  public void Awake() {
    if (Link == null) {
      Link = this;
    }
    else {
      Destroy(gameObject.GetComponent<MyAssetStaticManager>());
    }
  }

  /// <summary>
  /// Pools are matched by asset name, so level 3 finds "NewUnitPool_3". With no match it falls back
  /// to the first pool, which throws if the list is empty.
  /// </summary>
  public UnitStatsPool GetUnitStatsPoolByLevel(int level)
  {
      foreach (var pool in unitStatsPoolList)
      {
          if (pool.name == "NewUnitPool_" + level)
          {
              return pool;
          }
      }
      return unitStatsPoolList[0];
  }

  /// <summary>
  /// Price of the next copy of a module. The count is the number of inventory entries with this
  /// sprite name plus the number of slots in every saved prototype that hold it. For example, two
  /// in inventory and one installed give count 3, so a tier-one module costs costTear1[3], or the
  /// last entry if costTear1 has three or fewer entries. An empty tier list throws.
  /// </summary>
  public static int GetModuleCost(string name) {
    int count = 0;

    foreach (var item in InventoryHolder.Link.inventoryModule) {
      if (name == item.SpriteName) {
        count++;
      }
    }

    foreach (var prototype in DataHolder.Link.prototypes) {
      foreach (var mode in prototype.MyModes) {
        if(mode != null && mode.SpriteName == name) {
            count++;
        }
      }
    }

    int result = 0;
    // The names listed here are priced from costTear2; every other name uses costTear1.
    switch(name) {
      case "CostDecrease":
      case "AOEUp":
      case "LevelUp":
      case "LivesUpOnKill":
      case "PercentDamage":
      case "SelfDestruct":
      case "AOESlowOnKill":
      case "AOEStunOnKill": {
          result = Link.costTear2.Count > count ? Link.costTear2[count] : Link.costTear2[Link.costTear2.Count - 1];
          break;
        }
      default: {
          result = Link.costTear1.Count > count ? Link.costTear1[count] : Link.costTear1[Link.costTear1.Count - 1];
          break;
        }
    }
    return result;
  }

  /// <summary>
  /// Delegates to InventoryHolder's shop check, keyed by the module's sprite name.
  /// </summary>
  public static bool CheckModuleActivation(ModulePrototype module) {
    var result = InventoryHolder.Link.CheckModuleInShop(module.SpriteName);
    return result;
  }

  /// <summary>
  /// Module assets are named "&lt;name&gt;_&lt;level&gt;", so ("AOEUp", 2) matches "AOEUp_2".
  /// Returns the first match, or null.
  /// </summary>
  public static ModulePrototype GetModuleByNameAndLevel(string name, int level) {
    ModulePrototype result = null;
    foreach (var item in Link.allModules) {
      if(item.name == name + "_" + level) {
        result = item;
        break;
      }
    }

    return result;
  }

  /// <summary>
  /// Exact match on asset name; returns the first match, or null.
  /// </summary>
  public static Upgrade GetUpgrade(string name) {
    Upgrade result = null;
    foreach (var item in Link.allUpgrade) {
      if (item.name == name) {
        result = item;
        break;
      }
    }

    return result;
  }

  /// <summary>
  /// Exact match on asset name; returns the first match, or null.
  /// </summary>
  public static Basis GetBasis(string name) {
    Basis result = null;
    foreach (var item in Link.allBasis) {
      if (item.name == name) {
        result = item;
        break;
      }
    }

    return result;
  }
   
  /// <summary>
  /// Any element value not listed falls through to white, the same as None.
  /// </summary>
  public static Color GetEmmisionTowerColor(ElementType elType) {
    switch (elType) {
      case ElementType.Air:
        return AirColor;
      case ElementType.Earth:
        return EarthColor;
      case ElementType.Fire:
        return FireColor;
      case ElementType.None:
        return NoneColor;
      case ElementType.Water:
        return WaterColor;
    }
    return Color.white;
  }

  /// <summary>
  /// Maps the basis Name to an I2 Localization key. A null basis or an unknown name gives an empty
  /// string.
  /// </summary>
  public static string GetTitleBasis(Basis basis) {
    string result = string.Empty;
    if(basis != null) {
      switch (basis.Name) {
        case "Arrows": {
            result = ScriptLocalization.Get("basis/basis_title_gatling_tower");
            break;
          }
        case "Laser": {
            result = ScriptLocalization.Get("basis/basis_title_laser_tower");
            break;
          }
        case "Rocket": {
            result = ScriptLocalization.Get("basis/basis_title_rocket_tower");
            break;
          }
        case "Disruptor": {
            result = ScriptLocalization.Get("basis/basis_title_disrupter_tower");
            break;
          }
        case "Gauss": {
            result = ScriptLocalization.Get("basis/basis_title_gauss_tower");
            break;
          }
        case "Mortar": {
            result = ScriptLocalization.Get("basis/basis_title_mortar_tower");
            break;
          }
          case "GaussPremium": {
            result = ScriptLocalization.Get("basis/basis_title_gauss_premium_tower");
            break;
          }
          case "LaserPremium": {
            result = ScriptLocalization.Get("basis/basis_title_laser_premium_tower");
            break;
          }
          case "RocketPremium": {
            result = ScriptLocalization.Get("basis/basis_title_rocket_premium_tower");
            break;
          }
      }
    }
    return result;
  }

  /// <summary>
  /// Keeps the lock icon name when the prototype or its basis is missing.
  /// </summary>
  public static string GetSpriteName(Prototype prototype) {
    string result = "stw_lock_icon";
    if (prototype != null && prototype.MyBasis != null) {
      result = GetSpriteNameByBasis(prototype.MyBasis);
    }
    return result;
  }

  /// <summary>
  /// An unknown basis name also keeps "stw_lock_icon".
  /// </summary>
  public static string GetSpriteNameByBasis(Basis basis) {
    string result = "stw_lock_icon";
    if (basis != null) {
      switch (basis.Name) {
        case "Arrows": {
            result = "stw_gatling_tower";
            break;
          }
        case "Laser": {
            result = "stw_laser_tower";
            break;
          }
        case "Rocket": {
            result = "stw_rocket_tower";
            break;
          }
        case "Disruptor": {
            result = "stw_disrupter_tower";
            break;
          }
        case "Gauss": {
            result = "stw_gauss_tower";
            break;
          }
        case "Mortar": {
            result = "stw_mortar_tower";
            break;
          }
          case "GaussPremium": {
            result = "stw_gauss_premium_tower";
            break;
          }
          case "LaserPremium": {
            result = "stw_laser_premium_tower";
            break;
          }
          case "RocketPremium": {
            result = "stw_rocket_premium_tower";
            break;
          }
      }
    }
    return result;
  }

  /// <summary>
  /// Falls back to "GatlingTower" for a null prototype, a null basis or an unknown name, so the
  /// result is never empty.
  /// </summary>
  public static string GetPrefabName(Prototype prototype) {
    string result = "GatlingTower";
    if (prototype != null && prototype.MyBasis != null) {
      switch (prototype.MyBasis.Name) {
        case "Arrows": {
            result = "GatlingTower";
            break;
          }
        case "Laser": {
            result = "LaserTower";
            break;
          }
        case "Rocket": {
            result = "RocketTower";
            break;
          }
        case "Disruptor": {
            result = "DisruptorTower";
            break;
          }
        case "Gauss": {
            result = "GaussGun";
            break;
          }
        case "Mortar": {
            result = "MortarTower";
            break;
          }
          case "LaserPremium": {
            result = "LaserTowerpremium";
            break;
          }
          case "RocketPremium": {
            result = "RocketTowerpremium";
            break;
          }
          case "GaussPremium": {
            result = "GaussGunPremium";
            break;
          }
        default: {
            result = "GatlingTower";
            break;
          }
      }
    }
    return result;
  }
}
