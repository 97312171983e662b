/// <summary>
/// Abstract marker base for knockback-on-kill area modules.
/// </summary>
public abstract class AOEKnockBackOnKill : AOEOnKillModule
{
}
