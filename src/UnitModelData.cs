using UnityEngine;

/// <summary>
/// One model of a unit: its renderers, the shield size that fits it, and the materials it switches
/// between (default, slowed, and the hit flash).
/// </summary>
public class UnitModelData : MonoBehaviour
{
  /// <summary>
  /// Shield bubble scale for this model at model scale 1.
  /// </summary>
  public Vector3 ShildSize = Vector3.one;
  public Material DefaultMaterial;
  public Material SlowMaterial;
  /// <summary>
  /// Shown for a moment when the unit is hit.
  /// </summary>
  public Material UnknownMaterial;
  [SerializeField]
  private MeshRenderer[] renderers;

  /// <summary>
  /// The default or slow material; the hit flash returns to it.
  /// </summary>
  private Material currentMaterial;

  public void SetSlowMaterial()
  {
    currentMaterial = SlowMaterial;
    Apply(currentMaterial);
  }

  public void SetDefaultMaterial()
  {
    currentMaterial = DefaultMaterial;
    Apply(currentMaterial);
  }

  /// <summary>
  /// Back from the hit flash to the default or slow material.
  /// </summary>
  public void RestoreMaterial()
  {
    Apply(currentMaterial != null ? currentMaterial : DefaultMaterial);
  }

  /// <summary>
  /// Shows the given material, or the hit flash material for null, without changing the one
  /// RestoreMaterial returns to.
  /// </summary>
  public void SetUnknownMaterial(Material material)
  {
    Apply(material != null ? material : UnknownMaterial);
  }

  private void Apply(Material material)
  {
    if (material == null)
      return;
    if (renderers == null || renderers.Length == 0)
      renderers = GetComponentsInChildren<MeshRenderer>();
    foreach (var r in renderers)
      if (r != null)
        r.sharedMaterial = material;
  }
}
