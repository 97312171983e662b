/*
 * Raises its Droped event, if anyone subscribed, when an OnDrop message arrives.
 */
using UnityEngine;
using System;

public class DefaultDropArea : MonoBehaviour
{
    public event Action Droped;

    private void OnDrop()
    {
        Debug.LogError("dropped");
        if (Droped != null)
        {
            Droped();
        }
    }
}
