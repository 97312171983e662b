using UnityEngine;

/// <summary>
/// Applies "time_scale_update": 0 pauses, a finite value sets the speed, and negative infinity
/// restores the speed that was running before the pause.
/// </summary>
public class TimeScaleController : MonoBehaviour
{
    /// <summary>
    /// Speed to return to when the pause ends.
    /// </summary>
    private float speedBeforePause = 1;

    private void Awake()
    {
        Messenger<float>.AddListener("time_scale_update", OnTimeScaleUpdate);
    }

    private void OnDestroy()
    {
        Messenger<float>.RemoveListener("time_scale_update", OnTimeScaleUpdate);
        // Leaving the battle never leaves the game paused or sped up.
        Time.timeScale = 1;
    }

    private void OnTimeScaleUpdate(float scale)
    {
        if (float.IsNegativeInfinity(scale))
        {
            Time.timeScale = speedBeforePause;
            return;
        }
        if (float.IsNaN(scale) || float.IsInfinity(scale) || scale < 0)
            return;

        if (scale == 0)
        {
            // A second pause keeps the speed remembered by the first one.
            if (Time.timeScale > 0)
                speedBeforePause = Time.timeScale;
            Time.timeScale = 0;
            return;
        }

        Time.timeScale = scale;
    }
}
