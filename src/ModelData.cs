using UnityEngine;

/// <summary>
/// Base of a tower model's part list (GatlingData, PlasmaModelData).
/// </summary>
public class ModelData : MonoBehaviour
{
}
