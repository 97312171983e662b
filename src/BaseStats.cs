/// <summary>
/// Values handed to Base.Init when an object is set up.
/// </summary>
public class BaseStats
{
    public Race MyRace;
    /// <summary>
    /// Lifetime in seconds; 0 or less means unlimited.
    /// </summary>
    public float TimeMax;
    public bool HasFly;
    public float RangeOfView;
    public int Level;
}
