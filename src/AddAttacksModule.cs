using System;
using System.Collections.Generic;

/// <summary>
/// Base for modules that add extra attacks to a tower. The extra attack gets the tower's on-hit,
/// on-hit buff, on-kill and area on-kill effects, each of which may be null.
/// </summary>
public abstract class AddAttacksModule : ModulePrototype
{
    internal abstract Action<TowerBase, ITarget, float, float> CalculateEffects(ModulePrototype[] modules, out List<string> desc,
        Action<TowerBase, ITarget, float, float> onHit, Action<TowerBase, ITarget, float> onHitBuff,
        Action<TowerBase, ITarget, float> onKill, Action<TowerBase, ITarget, float, float> aoeOnKill,
        out List<MTrine<Type, Type, bool>> modRelationships);
}
