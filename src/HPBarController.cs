using UnityEngine;

/// <summary>
/// Bar above a unit: the fill is scaled along x to the fraction left.
/// </summary>
public class HPBarController : MonoBehaviour
{
  [SerializeField]
  private Transform fill;

  private float value = 1;

  /// <summary>
  /// Fraction left, 0 to 1 (values outside are clamped).
  /// </summary>
  public float Value
  {
    get { return value; }
    set
    {
      this.value = value < 0 ? 0 : value > 1 ? 1 : value;
      if (fill != null)
      {
        Vector3 scale = fill.localScale;
        fill.localScale = new Vector3(this.value, scale.y, scale.z);
      }
    }
  }
}
