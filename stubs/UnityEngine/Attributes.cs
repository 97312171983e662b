// Stand-in for UnityEngine's serialization and inspector attributes (Unity engine).
using System;

namespace UnityEngine {
  /// <summary>Serializes a non-public field. No AttributeUsage, like Unity's own (src puts it on consts and properties too).</summary>
  public sealed class SerializeField : Attribute { }

  /// <summary>Hides a field from the inspector.</summary>
  [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
  public sealed class HideInInspector : Attribute { }

  /// <summary>Base of attributes that change how a field is drawn in the inspector.</summary>
  [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
  public abstract class PropertyAttribute : Attribute {
  }

  /// <summary>Inspector tooltip of a field.</summary>
  [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
  public class TooltipAttribute : PropertyAttribute {
    public readonly string tooltip;
    public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
  }

  /// <summary>Editor menu entry that creates an asset of the class.</summary>
  [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
  public sealed class CreateAssetMenuAttribute : Attribute {
    public string menuName { get; set; }
    public string fileName { get; set; }
    public int order { get; set; }
  }

  /// <summary>Components that AddComponent adds first when they are missing.</summary>
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
  public sealed class RequireComponent : Attribute {
    public Type m_Type0;
    public Type m_Type1;
    public Type m_Type2;
    public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
  }
}
