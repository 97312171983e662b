using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Looks the game's assets up by name or type. The lists of MyAssetStaticManager are used when it
/// is in the scene; otherwise, and for elements, the loaded assets are searched, loading the
/// Resources folder once when nothing matches.
/// </summary>
public class ScriptableObjectDatabase {
  private static ScriptableObjectDatabase link;

  /// <summary>
  /// Created on first use; the database holds no state of its own.
  /// </summary>
  public static ScriptableObjectDatabase Link {
    get {
      if (link == null) {
        link = new ScriptableObjectDatabase();
      }
      return link;
    }
  }

  public Element GetElement(ElementType type) {
    return GetElementS(type);
  }

  public static Element GetElementS(ElementType type) {
    return Find<Element>(item => item.EType == type);
  }

  public static Basis GetBasisByNameS(string name) {
    Basis basis = MyAssetStaticManager.Link != null ? MyAssetStaticManager.GetBasis(name) : null;
    return basis != null ? basis : Find<Basis>(item => item.name == name);
  }

  public static Upgrade GetUpgradeByNameS(string name) {
    Upgrade upgrade = MyAssetStaticManager.Link != null ? MyAssetStaticManager.GetUpgrade(name) : null;
    return upgrade != null ? upgrade : Find<Upgrade>(item => item.name == name);
  }

  /// <summary>
  /// A fresh list each call, ordered as the modules are listed, so callers may sort or extend it.
  /// </summary>
  public static List<ModulePrototype> GetModuleByLevelS(int level) {
    var result = new List<ModulePrototype>();
    foreach (var module in AllModules()) {
      if (module != null && module.level == level && !result.Contains(module)) {
        result.Add(module);
      }
    }
    return result;
  }

  /// <summary>
  /// Module assets are named "name_level". When that level does not exist the highest existing
  /// level of the module is returned, so the result is null only for an unknown module.
  /// </summary>
  public static ModulePrototype GetModuleS(string name, int level) {
    ModulePrototype best = null;
    foreach (var module in AllModules()) {
      if (module == null || module.SpriteName != name) {
        continue;
      }
      if (module.level == level) {
        return module;
      }
      if (best == null || module.level > best.level) {
        best = module;
      }
    }
    return best;
  }

  /// <summary>
  /// Skills come from MyAssetStaticManager (first skill when no type matches), else from the
  /// loaded assets.
  /// </summary>
  public static SkillData GetSkillByTypeS(SkillType type) {
    SkillData skill = MyAssetStaticManager.Link != null ? MyAssetStaticManager.Link.GetSkill(type) : null;
    return skill != null ? skill : Find<SkillData>(item => item.type == type);
  }

  private static IEnumerable<ModulePrototype> AllModules() {
    if (MyAssetStaticManager.Link != null && MyAssetStaticManager.Link.allModules.Count > 0) {
      return MyAssetStaticManager.Link.allModules;
    }
    var modules = new List<ModulePrototype>(Resources.FindObjectsOfTypeAll<ModulePrototype>());
    if (modules.Count == 0) {
      modules.AddRange(Resources.LoadAll<ModulePrototype>(string.Empty));
    }
    return modules;
  }

  /// <summary>
  /// First match among the loaded assets; when nothing matches the Resources folder is loaded
  /// and searched again.
  /// </summary>
  private static T Find<T>(Func<T, bool> match) where T : UnityEngine.Object {
    foreach (var item in Resources.FindObjectsOfTypeAll<T>()) {
      if (item != null && match(item)) {
        return item;
      }
    }
    foreach (var item in Resources.LoadAll<T>(string.Empty)) {
      if (item != null && match(item)) {
        return item;
      }
    }
    return null;
  }
}
