/*
 * Plays the assigned particle system whenever ShowShmoke is called.
 */
using UnityEngine;

public class SteamPump : MonoBehaviour
{
    [SerializeField]
    ParticleSystem ps;

    public void ShowShmoke()
    {
        ps.Play();
    }
}
