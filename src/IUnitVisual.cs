/// <summary>
/// Marks the visual of a unit; the Base hands it to its target.
/// </summary>
public interface IUnitVisual
{
}
