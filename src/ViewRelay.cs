/*
 * Passes this object's trigger enter and exit events on to subscribers. It also exposes its view
 * capsule's radius as Range.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class ViewRelay : MonoBehaviour
{
    [SerializeField] private CapsuleCollider ColliderOfView;

    public event Action<Collider> OnTriggerEnterRelayed;
    public event Action<Collider> OnTriggerExitRelayed;

    private void OnTriggerExit(Collider other)
    {
        if (OnTriggerExitRelayed != null)
            OnTriggerExitRelayed(other);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (OnTriggerEnterRelayed != null)
            OnTriggerEnterRelayed(other);
    }

    /// <summary>
    /// Reads 0 without a collider. Setting it creates a trigger capsule along the z axis if needed,
    /// with height four times the radius, e.g. 3 gives radius 3 and height 12.
    /// </summary>
    public virtual float Range
    {
        get
        {
            if (ColliderOfView != null)
            {
                return ColliderOfView.radius;
            }

            return 0;
        }
        set
        {
            if (ColliderOfView == null)
            {
                ColliderOfView = gameObject.AddComponent<CapsuleCollider>();
                ColliderOfView.isTrigger = true;
                ColliderOfView.center = Vector3.zero;
                ColliderOfView.direction = 2;
            }

            ColliderOfView.height = value * 4;
            ColliderOfView.radius = value;
        }
    }
}
