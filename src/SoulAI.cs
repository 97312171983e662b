/*
 * Attaches a soul marker to one unit and carries it until that unit dies. While no unit carries
 * the soul, each watcher update passes the first non-tower unit without a soul to TakeSoul.
 * TakeSoul marks that unit, listens for its death and makes Update follow its attack point. On
 * DieStart, DropSoul plays a DOTween sequence that lifts the bulb, swaps it for the explosion,
 * waits, then calls DieSoul to broadcast soul_die and destroy this object. A non-null
 * unitTransform means a unit currently carries the soul.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class SoulAI : MonoBehaviour
{
    private const string MOVE = "move";
    private const string STAY = "stay";
    [SerializeField] private Animator animator;
    [SerializeField] private BoxCollider BoxCollider;
    [SerializeField] private float dropTime = 0.3f;
    public Vector3 FollowHeight;
    public GameObject Bulb;
    public GameObject Portal;
    public GameObject Explosion;
    [SerializeField] private Watcher watcher;
    private Transform unitTransform;
    private Sequence ascendTweener;
    private IEnumerator enumerator;

    private void Awake()
    {
        watcher.UnitsUpdated += UnitsUpdated;
    }

    private void OnDestroy()
    {
        watcher.UnitsUpdated -= UnitsUpdated;
    }

    private void UnitsUpdated(Watcher watch)
    {
        foreach (var control in watch.units)
        {
            UnitBase unit = control as UnitBase;
            // The unitTransform check keeps the soul on one unit at a time, and the break stops
            // after the first match.
            if (unit != null && unit.MyObjectType != ObjectType.TOWER && !unit.HaveSoul && unitTransform == null)
            {
                TakeSoul(unit);

                break;
            }
        }
    }


    public void TakeSoul(UnitBase unit)
    {
        if (unit != null && !unit.HaveSoul)
        {
			Portal.SetActive (false);
			Explosion.SetActive (false);
			Bulb.SetActive (true);
            // Stops a drop sequence that is still running, so its completion cannot destroy the
            // soul after it is picked up again.
            ascendTweener.Kill();
            BoxCollider.enabled = false;
            unit.DieStartEvent += DieStart;
            unit.HaveSoul = true;
            // SpawnerUnitActivator reads IsExitMove and then disables the unit's attack target
            // when the unit leaves a trigger.
            unit.IsExitMove = true;
            unitTransform = unit.myTarget.AttackPoint;
            animator.SetTrigger(MOVE);
        }
    }

    private void DropSoul()
    {
        unitTransform = null;
        ascendTweener = DOTween.Sequence();

        Portal.SetActive(true);
        animator.SetTrigger(STAY);
        BoxCollider.enabled = true;

        Bulb.transform.localPosition = Vector3.zero;

        // The bulb rises to local height 3.7 over dropTime seconds; at the end the explosion shows
        // and the bulb, collider and portal turn off.
        ascendTweener.Append(Bulb.transform.DOLocalMove(new Vector3(0, 3.7f, 0), dropTime).OnComplete(()=> 
			{
				Explosion.SetActive(true);
				Bulb.SetActive(false);
				BoxCollider.enabled = false;
				Portal.SetActive(false);
			}).Pause());
        ascendTweener.AppendInterval(0.4f);
		ascendTweener.OnComplete(()=>Bulb.SetActive(true));

        ascendTweener.onComplete += DieSoul;
        ascendTweener.Play();
    }

    public void Update()
    {
        if (unitTransform != null)
        {
            transform.position = unitTransform.position + FollowHeight;
        }
    }

    private void DieStart(IBaseControl control)
    {
        try
        {
            UnitBase unit = control as UnitBase;

            if (unit != null)
            {
				control.DieStartEvent -= DieStart;
                unitTransform = null;
                if (unit.HaveSoul)
                {
                    DropSoul();
                }
                else
                {
                    Destroy(this.gameObject);
                }

            }
        }
        catch (Exception e)
        {
            Debug.LogError("Exception " + e);
        }
    }

    private void EnebleCollider()
    {
        BoxCollider.enabled = false;
    }

    private void DieSoul()
    {
        Messenger.Broadcast("soul_die", MessengerMode.DONT_REQUIRE_LISTENER);
        Destroy(this.gameObject);
    }
}
