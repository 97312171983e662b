/*
 * Makes each listed particle system emit from the first mesh renderer of the parent's UnitVisual,
 * which SetTarget requires.
 */
using UnityEngine;

public class SlowEffectVisual : MonoBehaviour
{
    public ParticleSystem[] mPs;

    public void SetTarget()
    {
        var target = transform.parent
                            .GetComponent<UnitVisual>()
                            .MeshRendererList[0];

        foreach (var ps in mPs)
        {
            var shape = ps.shape;
            shape.meshRenderer = target;
        }
    }
}
