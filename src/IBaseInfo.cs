using UnityEngine;

/// <summary>
/// Read-only view of a Base, sent with the spawn and death broadcasts.
/// </summary>
public interface IBaseInfo
{
  GameObject gameObject { get; }
}
