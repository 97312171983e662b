using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows a tower's shots as its model data says: homing rockets, gauss shots with the element's
/// charge-up, or the gatling's fire and hit flashes. Rockets and gauss shots carry the hit to the
/// target; other towers hit at once.
/// </summary>
public class TowerAttackVisual : MonoBehaviour
{
    /// <summary>
    /// Where shots start; the tower itself when empty.
    /// </summary>
    [SerializeField]
    private Transform firePoint;
    [SerializeField]
    private RocketTowerProjectile rocketPrefab;
    [SerializeField]
    private GaussTowerProjectile gaussPrefab;
    /// <summary>
    /// GatlingData or PlasmaModelData of the tower's model.
    /// </summary>
    [SerializeField]
    private ModelData modelData;
    [SerializeField]
    private Animator animator;
    /// <summary>
    /// Seconds a hit flash or bullet case copy stays before it is removed.
    /// </summary>
    [SerializeField]
    private float effectTime = 1f;

    private readonly List<RocketTowerProjectile> rockets = new List<RocketTowerProjectile>();
    private readonly List<GaussTowerProjectile> gaussShots = new List<GaussTowerProjectile>();

    private Transform FirePoint { get { return firePoint != null ? firePoint : transform; } }

    /// <summary>
    /// Shows one shot. Returns true when a projectile took over the hit, which it delivers through
    /// onHit on arrival; false when the caller must apply the hit now.
    /// </summary>
    public bool Shoot(ITarget target, ElementType element, float aoe, float attackDelay, Action<float, float, Vector3> onHit)
    {
        if (rocketPrefab != null && target.AttackPoint != null)
        {
            RocketTowerProjectile rocket = rockets.Find(r => r != null && r.isFree);
            if (rocket == null)
            {
                rocket = Instantiate(rocketPrefab);
                rockets.Add(rocket);
            }
            rocket.gameObject.SetActive(true);
            rocket.SetAction(() => onHit(0, 1, Vector3.zero));
            rocket.Init(target, element, FirePoint);
            return true;
        }

        if (gaussPrefab != null)
        {
            GaussTowerProjectile shot = gaussShots.Find(g => g != null && g.isFree);
            if (shot == null)
            {
                shot = Instantiate(gaussPrefab);
                gaussShots.Add(shot);
            }
            shot.gameObject.SetActive(true);
            Vector3 finish = target.AttackPoint != null ? target.AttackPoint.position : target.GlobalPosition;
            shot.Init(finish, element, FirePoint.position, onHit, aoe, attackDelay);
            Charge(element, attackDelay);
            return true;
        }

        GatlingData gatling = modelData as GatlingData;
        if (gatling != null)
            ShowGatlingShot(gatling, target, element);
        else if (animator != null)
            animator.SetTrigger("Attack");
        return false;
    }

    /// <summary>
    /// The charge of the shot's element grows during the reload; the other charges are hidden.
    /// </summary>
    private void Charge(ElementType element, float time)
    {
        PlasmaModelData plasma = modelData as PlasmaModelData;
        if (plasma == null)
            return;

        // In ElementType order, so the element's value is its index.
        GaussTowerCharge[] charges = { plasma.noneCharge, plasma.airCharge, plasma.fireCharge, plasma.waterCharge, plasma.earthCharge };
        int index = (int)element;
        GaussTowerCharge current = index > 0 && index < charges.Length ? charges[index] : plasma.noneCharge;
        foreach (GaussTowerCharge charge in charges)
            if (charge != null && charge != current)
                charge.Activate(false);
        if (current != null)
        {
            current.Activate(true);
            current.Charge(time);
        }
    }

    /// <summary>
    /// Turns to the target, plays the attack trigger, throws out the bullet cases and flashes a hit
    /// at the target (the flash of the element when there is one per element).
    /// </summary>
    private void ShowGatlingShot(GatlingData gatling, ITarget target, ElementType element)
    {
        if (gatling.LookPoint != null)
            gatling.LookPoint.LookAt(target.GlobalPosition);
        if (animator != null && !string.IsNullOrEmpty(gatling.AttackTrigger))
            animator.SetTrigger(gatling.AttackTrigger);

        ShowCopy(gatling.originBulletCaseLeft, gatling.originBulletCaseLeft != null ? gatling.originBulletCaseLeft.transform.position : Vector3.zero);
        ShowCopy(gatling.originBulletCaseRight, gatling.originBulletCaseRight != null ? gatling.originBulletCaseRight.transform.position : Vector3.zero);

        if (gatling.originExplosion != null && gatling.originExplosion.Length > 0)
        {
            int index = (int)element < gatling.originExplosion.Length ? (int)element : 0;
            ShowCopy(gatling.originExplosion[index], target.GlobalPosition);
        }
    }

    private void ShowCopy(GameObject origin, Vector3 position)
    {
        if (origin == null)
            return;
        GameObject copy = Instantiate(origin);
        copy.transform.position = position;
        copy.SetActive(true);
        Destroy(copy, effectTime);
    }
}
