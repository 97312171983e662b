/// <summary>
/// Look of a drop area. VISIBLE is the default value, so a new area starts visible.
/// </summary>
public enum DropAreaViewState
{
    VISIBLE,
    SELECT,
    UNAVALEBLE
}
