/*
 * Runs one reusable beam shot. On its first call only, Init picks the line material, projectile
 * object and area effect for the element. It then moves the projectile at a fixed speed from the
 * start position to the finish position, while Update draws a line between the two. On arrival the
 * hit callback runs, and a coroutine either shows the area effect (AOE above zero) or waits
 * briefly. Either coroutine then hides the projectile and sets isFree so the shot can be handed
 * out again.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GaussTowerProjectile : MonoBehaviour
{
    [SerializeField]
    private GameObject none;
    [SerializeField]
    private GameObject fire;
    [SerializeField]
    private GameObject water;
    [SerializeField]
    private GameObject air;
    [SerializeField]
    private GameObject earth;
    [SerializeField]
    private Material noneLineMaterial;
    [SerializeField]
    private Material fireLineMaterial;
    [SerializeField]
    private Material waterLineMaterial;
    [SerializeField]
    private Material airLineMaterial;
    [SerializeField]
    private Material earthLineMaterial;
    [SerializeField]
    private LineRenderer lr;

    [SerializeField]
    private DotsOnSphere dos;

    private Action<float, float, Vector3> OnTargetHitAction;

    private GameObject currProject;
    public bool isFree = true;
    public bool isActiv = false;
    private Tweener myTweener;

    private float AOE;
    Vector3 startLine;
    Vector3 finishLine;
    Vector3 targetPosition;
    bool firstInit = true;
    float attackTime;

    [SerializeField]
    private GameObject AOEEFfectNone;
    [SerializeField]
    private GameObject AOEEFfectFire;
    [SerializeField]
    private GameObject AOEEFfectWater;
    [SerializeField]
    private GameObject AOEEFfectAir;
    [SerializeField]
    private GameObject AOEEFfectEarth;

    GameObject AOEEFfect;

    bool drawShoot = false;

    public void Init(Vector3 finishPosition, ElementType element, Vector3 startPosition, Action<float, float, Vector3> OnTargetHitAction, float AOE, float attackTime)
    {
        isActiv = true;
        // The element's look is applied once per instance, so later Init calls with another
        // element keep the first material and objects.
        if (firstInit)
        {
            switch (element)
            {
                case ElementType.Air:
                    lr.material = airLineMaterial;
                    currProject = air;
                    AOEEFfect = AOEEFfectAir;
                    break;
                case ElementType.Earth:
                    lr.material = earthLineMaterial;
                    currProject = earth;
                    AOEEFfect = AOEEFfectEarth;
                    break;
                case ElementType.Fire:
                    lr.material = fireLineMaterial;
                    currProject = fire;
                    AOEEFfect = AOEEFfectFire;
                    break;
                case ElementType.None:
                    lr.material = noneLineMaterial;
                    currProject = none;
                    AOEEFfect = AOEEFfectNone;
                    break;
                case ElementType.Water:
                    lr.material = waterLineMaterial;
                    currProject = water;
                    AOEEFfect = AOEEFfectWater;
                    break;
            }
            firstInit = false;
        }

        this.AOE = AOE;
        this.attackTime = attackTime;
        // startLine is overwritten two lines below. The net result is that finishLine and
        // targetPosition hold the target and startLine holds the origin.
        startLine = finishLine = finishPosition;
        targetPosition = finishPosition;
        startLine = startPosition;

        transform.position = startLine;

        this.OnTargetHitAction = OnTargetHitAction;

        isFree = false;
        // The projectile is placed on one frame and enabled on the next. Only after that do the
        // line show and the tween begin.
        StartCoroutine(InitCorotine());
    }

    IEnumerator InitCorotine()
    {
        currProject.transform.position = startLine;
        yield return null;

        currProject.SetActive(true);
        yield return null;
        drawShoot = true;
        // SetSpeedBased turns 200 into units per second, so flight time grows with distance: 400
        // units take 2 s.
        myTweener = currProject.transform.DOMove(finishLine, 200).SetSpeedBased();
        myTweener.onComplete += SetFreeAndDamage;
    }

    private void SetFreeAndDamage()
    {
        if (OnTargetHitAction != null)
        {
            // The callback always receives the fixed arguments 0, 1 and Vector3.zero, not the AOE
            // or the hit point.
            OnTargetHitAction(0, 1f, Vector3.zero);
        }
        StartCoroutine(AOE > 0 ? SetFreeAOECorotine() : SetFreeCorotine());
    }

    IEnumerator SetFreeAOECorotine()
    {
        dos.transform.position = targetPosition;
        // The dot sphere is scaled to the diameter: AOE 3 gives scale 6.
        dos.SetScale(AOE * 2);
        List<Vector3> dosPoints = new List<Vector3>(dos.GetGlobalPositions());

        // The effect is scaled to half the AOE (AOE 3 gives 1.5) and placed where the projectile
        // stopped.
        AOEEFfect.transform.localScale = Vector3.one * AOE / 2;
        AOEEFfect.transform.position = currProject.transform.position;
        AOEEFfect.SetActive(true);

        // The beam stays drawn until the end of the arrival frame.
        yield return new WaitForEndOfFrame();
        drawShoot = false;

        // The area effect stays for two thirds of attackTime: attackTime 0.9 gives 0.6 s.
        yield return new WaitForSeconds(attackTime*2/3);
        currProject.SetActive(false);
        AOEEFfect.SetActive(false);

        if (OnTargetHitAction != null)
        {
            OnTargetHitAction = null;
        }
        // Unlike SetFreeCorotine, this path leaves isActiv true.
        isFree = true;
    }

    IEnumerator SetFreeCorotine()
    {
        drawShoot = false;
        // The projectile stays visible for 0.5 s after the beam is hidden.
        yield return new WaitForSeconds(0.5f);
        currProject.SetActive(false);
        isActiv = false;

        if (OnTargetHitAction != null)
        {
            OnTargetHitAction = null;
        }

        isFree = true;
    }

    private void Update()
    {
        if ( lr != null)
        {
            // The line's visibility follows drawShoot every frame. Its endpoints are fixed for
            // each shot, so the beam does not follow the moving projectile.
            lr.enabled = drawShoot;
            if (drawShoot)
            {
                lr.SetPosition(0, startLine);
                lr.SetPosition(1, finishLine);
            }
        }
    }

}
