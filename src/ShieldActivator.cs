/*
 * Runs a repeating 3-second cycle: 1 second of rest, then 2 seconds during which each UnitBase the
 * watcher holds is made immortal and cannot attack. A visual effect plays once per cycle, a
 * quarter second before the shielded phase. While enabled, the activator's own target also
 * receives an immortality buff.
 */
using UnityEngine;

public class ShieldActivator : MonoBehaviour
{
    [SerializeField] SimpleWatcher watcher;
    const float timeRestor = 1;
    const float timeActivate = 2;
    const float VisualEffectTime = 0.25f;

    [SerializeField] UnitTarget myTarget;

    private bool hasDoneEffect;
    private System.Action<IBaseControl, bool> unitPassed;

    float radius = 20;
    void AddShield()
    {
        var units = Physics.OverlapSphere(transform.position, radius);

        foreach (var unit in units)
        {
            var control = unit?.GetComponent<IBaseControl>();

            if (control == null){ continue; }

            if (control is UnitBase)
            {
                var buf =  Buff.AddBuff(control.myTarget, null, GetType(), timeActivate, 1, BuffTag.Immortality, false);

                if (buf != null)
                {
                    control.myTarget.EnabledToAttack = false;

                    buf.OnEnd += () =>
                    {
                        control.myTarget.EnabledToAttack = true;
                    };
                }
            }
        }
    }

    private void FixedUpdate()
    {
        if (DoEffect)
        {
            EffectsVisualManager.Link.DoPaladinEfect(transform);
            // Keeps DoEffect false until the next rest phase clears this flag.
            hasDoneEffect = true;
        }

        if (ShieldGeneratorIsActive)
        {
            foreach(var unit in watcher.units)
            {
                if(unit is UnitBase)
                {
                    AddShield(unit as UnitBase);
                }
            }
        }
    }

    private void AddShield(UnitBase unit)
    {
        // The buff lasts 1.2 fixed steps, and a new one is requested every FixedUpdate, so it
        // outlasts the gap to the next request.
        var buf =  Buff.AddBuff(unit.myTarget, null, GetType(), Time.fixedDeltaTime * 1.2f, 1, BuffTag.Immortality, false);

        if (buf != null)
        {
            unit.myTarget.EnabledToAttack = false;

            buf.OnEnd += () =>
            {
                unit.myTarget.EnabledToAttack = true;
            };
        }
    }

    private bool DoEffect
    {
        get
        {
            // Example: at time 6.2 the phase is 0.2, which clears the flag. At time 7.5 the phase
            // is 1.5, so the effect may fire once.
            if(Time.time % (timeRestor + timeActivate) < timeRestor - VisualEffectTime)
            {
                hasDoneEffect = false;
                return false;
            }

            return !hasDoneEffect;
        }
    }

    private static bool ShieldGeneratorIsActive
    {
        // True for phases in (1, 3). For example, time 4.5 gives phase 1.5.
        get { return (Time.time % (timeRestor + timeActivate)) > timeRestor; }
    }

    private void OnEnable()
    {
        // Requests an immortality buff of float.MaxValue duration on the activator's own target.
        Buff.AddBuff(myTarget, null, GetType(), float.MaxValue, 1, BuffTag.Immortality, false);

        // The handler is subscribed only if enabling happens during the active phase. It is kept
        // in unitPassed so that OnDisable removes the same delegate.
        if (ShieldGeneratorIsActive)
        {
            watcher.UnitPassed += unitPassed = (ub, passed) => 
            {
                if (passed && ub is UnitBase)
                {
                    AddShield(ub as UnitBase);
                }
            };
        }
    }

    private void OnDisable()
    {
        watcher.UnitPassed -= unitPassed;
        watcher.Clear();
    }
}
