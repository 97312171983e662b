/*
 * Abstract on-hit module type that adds nothing beyond OnHitModule.
 */
using UnityEngine;

public abstract class KnockBackOnHit : OnHitModule
{
}
