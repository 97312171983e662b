/*
 * Rotates the object each frame around each enabled local axis at RotationSpeed times ten degrees
 * per second. It uses unscaled time, so it keeps spinning when the time scale is zero.
 */
using UnityEngine;

public class SpinOverTime : MonoBehaviour
{
    [SerializeField]
    protected float RotationSpeed;

    [SerializeField]
    protected bool byY;
    [SerializeField]
    protected bool byX;
    [SerializeField]
    protected bool byZ = true;


    protected virtual void Update()
    {
        if (!gameObject.activeInHierarchy)
            return;

        if (byZ)
            transform.Rotate(new Vector3(0, 0, RotationSpeed * Time.unscaledDeltaTime * 10));
        if (byX)
            transform.Rotate(new Vector3(RotationSpeed * Time.unscaledDeltaTime * 10, 0, 0));
        if (byY)
            transform.Rotate(new Vector3(0, RotationSpeed * Time.unscaledDeltaTime * 10, 0));
    }
}
