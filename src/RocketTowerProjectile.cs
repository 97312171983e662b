/*
 * Flies a homing rocket. Init places it at the launch transform, picks the bullet and explosion
 * objects for the element, subscribes to the target's death event and starts a loop sound. Update
 * moves it forward at a fixed speed and, after timeToFlyForward, steers it toward the target's
 * attack point. Within distanceToStopAim, or when the target starts to die, it tweens to a random
 * NavMesh point near the target and explodes. The explosion calls HitTarget, swaps sounds and
 * visuals, and sets isFree one second later.
 */
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

public class RocketTowerProjectile : MonoBehaviour
{
	
	[SerializeField]
    float timeToFlyForward;
    [SerializeField]
    float speed;
    [SerializeField]
    float distanceToStopAim;
    [SerializeField]
    float distanceToScatter;
    [SerializeField]
    float distanceToExplode;

    [SerializeField]
    GameObject noneBullet;
    [SerializeField]
    GameObject airBullet;
    [SerializeField]
    GameObject fireBullet;
    [SerializeField]
    GameObject waterBullet;
    [SerializeField]
    GameObject earthBullet;

    [SerializeField]
    GameObject noneExp;
    [SerializeField]
    GameObject airExp;
    [SerializeField]
    GameObject fireExp;
    [SerializeField]
    GameObject waterExp;
    [SerializeField]
    GameObject earthExp;

    public bool isStart;
    public bool isToTarget;

    ITarget myTarget;

    ElementType myElement;

    float startTime;

    GameObject bullet;
    GameObject explosion;

    public bool isFree = false;

    public bool isHold = false;

    public event Action HitTarget;
    public float damping = 6.0f;

    public void Init(ITarget target, ElementType element, Transform startPosition)
    {
        isFree = false;
        isStart = false;
        isToTarget = false;

        // Kills a tween left from the previous flight so it cannot move this one.
        if (lookTweener != null)
        {
            lookTweener.Kill();
        }

        transform.rotation = startPosition.rotation;
        transform.position = startPosition.position;

        myTarget = target;
        // This handler is removed only in GoToGround, and every path to Explode passes through
        // GoToGround.
        myTarget.DieStartEvent += OnTargetDie;
        myElement = element;

        switch (myElement)
        {
            case ElementType.None:
                explosion = noneExp;
                bullet = noneBullet;
                break;
            case ElementType.Air:
                explosion = airExp;
                bullet = airBullet;
                break;
            case ElementType.Fire:
                explosion = fireExp;
                bullet = fireBullet;
                break;
            case ElementType.Water:
                explosion = waterExp;
                bullet = waterBullet;
                break;
            case ElementType.Earth:
                explosion = earthExp;
                bullet = earthBullet;
                break;
        }

        bullet.SetActive(true);
        // The loop started here is stopped by the broadcast with false in ExplodeCrortine.
        Messenger<string, float, bool>.Broadcast("PlayLoopSound", "rocket_loop2" ,0.1f, true, MessengerMode.DONT_REQUIRE_LISTENER);

        isStart = true;
        startTime = Time.time;
    }

    internal void SetAction(Action hitTarget)
    {
        // Assigning rather than adding replaces every earlier HitTarget subscriber with this one
        // delegate.
        HitTarget = hitTarget;
    }

    private void Explode()
    {
        // If the object is inactive or isHold is set, no explosion runs and isFree stays false.
        if (gameObject.activeInHierarchy && !isHold)
        {
            StartCoroutine(ExplodeCrortine());
        }
    }

    IEnumerator ExplodeCrortine()
    {
        if(HitTarget != null)
        {
            HitTarget();
        }

        Messenger<string, float>.Broadcast("Play_sound", "rocket_impact3", 0.2f, MessengerMode.DONT_REQUIRE_LISTENER);
        Messenger<string, float, bool>.Broadcast("PlayLoopSound", "rocket_loop2", 0.1f, false, MessengerMode.DONT_REQUIRE_LISTENER);
        explosion.SetActive(true);
        bullet.SetActive(false);

        yield return new WaitForSeconds(1f);

        explosion.SetActive(false);
        isFree = true;
        lookTweener = null;
    }

    void OnTargetDie(ITarget target)
    {
        GoToGround();
    }

    private void GoToGround()
    {
        // Unsubscribing and clearing isStart here make GoToGround run once per flight: Update
        // stops steering and later death events no longer reach the rocket.
        myTarget.DieStartEvent -= OnTargetDie;
        isStart = false;

        NavMeshHit nhit;

        // The landing spot is random within distanceToScatter of the target on the horizontal
        // plane. With distance 2, the x and z offsets lie inside a circle of radius 2.
        Vector2 rndIn = UnityEngine.Random.insideUnitCircle * distanceToScatter;
        Vector3 point = new Vector3(rndIn.x, 0, rndIn.y) + myTarget.GlobalPosition;

        // The spot snaps to the NavMesh within 3 units. If no NavMesh point is found, the rocket
        // explodes where it is.
        if (!NavMesh.SamplePosition(point, out nhit, 3, NavMesh.AllAreas))
        {
            Explode();
            return;
        }

        if (lookTweener != null)
        {
            lookTweener.Kill();
        }

        transform.LookAt(nhit.position);

        // The destination is the NavMesh point raised by the attack point's offset from the target
        // position, reached at 10 units per second.
        lookTweener = transform.DOMove(nhit.position + myTarget.AttackPoint.position - myTarget.GlobalPosition, 10).SetSpeedBased();
        lookTweener.onComplete += Explode;
    }

    void Update()
    {
        if (isStart)
        {
            // Homing starts after timeToFlyForward seconds, and isToTarget stays set until the
            // next Init.
            if (Time.time - startTime > timeToFlyForward)
            {
                isToTarget = true;
            }
            if (isToTarget)
            {
                LookAt(myTarget.AttackPoint.position);
                // Squared distances are compared: with distanceToStopAim 2, the check fires below
                // 4.
                if ((transform.position - myTarget.AttackPoint.position).sqrMagnitude < distanceToStopAim * distanceToStopAim)
                {
                    GoToGround();
                }
            }

            // Translate moves along the rocket's own forward axis, so it flies wherever it points.
            transform.Translate(Vector3.forward * speed * Time.deltaTime);
        }
    }

    private Tweener lookTweener;
    void LookAt(Vector3 pointToLook)
    {
        // Each frame turns a deltaTime times damping fraction toward the target: damping 6 at 60
        // fps turns about a tenth of the remaining angle.
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(pointToLook - transform.position), Time.deltaTime * damping);
    }
}
