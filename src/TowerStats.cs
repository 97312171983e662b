/// <summary>
/// Stats of a tower at one level, changed in place by the module bonuses. Cost is the energy for
/// the next level; BaseCost is that cost before the modules change it.
/// </summary>
public class TowerStats
{
    public float Damage;
    public float Range;
    public float AtkSpeed;
    public float AOE;
    public float CriticalChance;
    public float CriticalMultiler = 1;
    public int Cost;
    public int BaseCost;
}
