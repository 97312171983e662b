using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A tower design: basis, element, five module slots and the basis upgrades bought. A design
/// without a basis is a locked slot. Saved as JSON by DataHolder.
/// </summary>
[Serializable]
public class Prototype {
  private const int MODULE_SLOTS = 5;

  [SerializeField]
  private Basis basis;
  [SerializeField]
  private Element element;
  [SerializeField]
  private ModulePrototype[] modes = new ModulePrototype[MODULE_SLOTS];
  [SerializeField]
  private List<Upgrade> upgrades = new List<Upgrade>();

  public Basis MyBasis {
    get { return basis; }
    set { basis = value; }
  }

  public Element MyElement {
    get { return element; }
    set { element = value; }
  }

  /// <summary>
  /// Always holds at least five slots; a shorter saved array is widened.
  /// </summary>
  public ModulePrototype[] MyModes {
    get {
      if (modes == null || modes.Length < MODULE_SLOTS) {
        var widened = new ModulePrototype[MODULE_SLOTS];
        if (modes != null) {
          Array.Copy(modes, widened, modes.Length);
        }
        modes = widened;
      }
      return modes;
    }
  }

  public List<Upgrade> MyUpgrades {
    get { return upgrades; }
    set { upgrades = value; }
  }

  /// <summary>
  /// The design's slot in DataHolder ("0" to "8"), or empty when it is not one of its designs.
  /// </summary>
  public string PrototypeId {
    get {
      if (DataHolder.Link == null) {
        return string.Empty;
      }
      int index = DataHolder.Link.prototypes.IndexOf(this);
      return index < 0 ? string.Empty : index.ToString();
    }
  }

  /// <summary>
  /// Energy needed to build the tower: the first entry of the basis level costs, or 0 without a
  /// basis.
  /// </summary>
  public int GetBaseCost() {
    if (basis == null || basis.BaseLevelUpCost == null || basis.BaseLevelUpCost.Length == 0) {
      return 0;
    }
    return basis.BaseLevelUpCost[0];
  }

  /// <summary>
  /// Packs the design into its XML form. Setting it unpacks the names into the database assets;
  /// a name the database does not know gives a placeholder that carries only the name or the
  /// element type.
  /// </summary>
  public PrototypeData Data {
    get {
      var data = new PrototypeData();
      data.MyBasis = basis != null ? basis.name : null;
      data.MyElement = element != null ? element.EType : ElementType.None;
      foreach (var mode in MyModes) {
        data.MyModes.Add(mode != null ? mode.SpriteName + "_" + mode.level : string.Empty);
      }
      if (upgrades != null) {
        foreach (var upgrade in upgrades) {
          if (upgrade != null) {
            data.MyUpgrades.Add(upgrade.name);
          }
        }
      }
      return data;
    }
    set {
      basis = null;
      if (value.MyBasis != null) {
        basis = ScriptableObjectDatabase.GetBasisByNameS(value.MyBasis);
        if (basis == null) {
          basis = ScriptableObject.CreateInstance<Basis>();
          basis.name = value.MyBasis;
        }
      }
      element = ScriptableObjectDatabase.GetElementS(value.MyElement);
      if (element == null) {
        element = ScriptableObject.CreateInstance<Element>();
        element.EType = value.MyElement;
      }
      modes = new ModulePrototype[MODULE_SLOTS];
      for (int i = 0; i < value.MyModes.Count && i < MODULE_SLOTS; i++) {
        string[] parts = value.MyModes[i].Split(new[] { "_" }, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length > 1) {
          modes[i] = ScriptableObjectDatabase.GetModuleS(parts[0], Convert.ToInt32(parts[1]));
        }
      }
      upgrades = new List<Upgrade>();
      foreach (var name in value.MyUpgrades) {
        var upgrade = ScriptableObjectDatabase.GetUpgradeByNameS(name);
        if (upgrade == null) {
          upgrade = ScriptableObject.CreateInstance<Upgrade>();
          upgrade.name = name;
        }
        upgrades.Add(upgrade);
      }
    }
  }
}
