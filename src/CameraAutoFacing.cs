/*
 * Turns this object every frame so it keeps facing the main camera.
 */
using UnityEngine;

public class CameraAutoFacing : MonoBehaviour
{
    private Transform cam;

    private void Awake()
    {
        cam = Camera.main.transform;
    }

    private void Update()
    {
        transform.LookAt(cam);
    }
}
