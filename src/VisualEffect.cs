/*
 * Base for placed effects. Show moves the effect, stores its area, applies the element variant and
 * then starts the subclass effect, in that order.
 */
using UnityEngine;

public abstract class VisualEffect : MonoBehaviour
{

    public bool InUse;

    public float AOE;

    public abstract void StartEffect();
    public abstract void StopEffect();

    public virtual void Show(Vector3 pos, ElementType element, float aoe)
    {
        transform.position = pos;
        AOE = aoe;

        SwitchOnElement(element);
        StartEffect();
    }

    protected abstract void SwitchOnElement(ElementType element);
}
