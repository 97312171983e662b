/*
 * Toggles whether a unit's attack target may be attacked as the unit passes through this trigger:
 * entering enables it, and leaving disables it only for units flagged IsExitMove, otherwise
 * enabling it again.
 */
using UnityEngine;

public class SpawnerUnitActivator : MonoBehaviour
{
    public void OnTriggerEnter(Collider other)
    {
        Activate(other, false);
    }

    public void OnTriggerExit(Collider other)
    {
        Activate(other, true);
    }

    private void Activate (Collider other, bool isExit)
    {
        if (other != null)
        {
            IBaseControl control = other.GetComponent<IBaseControl>();
            if (control != null)
            {
                UnitBase unit = control as UnitBase;
                if (unit != null)
                {
                    
                    // Units without an attack target are ignored on both enter and exit.
                    if (control.myTarget == null)
                    {
                        return;
                    }
                    if (isExit && unit.IsExitMove)
                    {
                        
                        control.myTarget.EnabledToAttack = false;
                    }
                    else
                    {
                    
                        control.myTarget.EnabledToAttack = true;
                    }
                }
            }
        }
        else
        {
            Debug.LogError("(other == null)");
        }
    }
}
