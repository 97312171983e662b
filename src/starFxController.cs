using UnityEngine;

/// <summary>
/// Lights the result stars of the end screen one after another. The game is paused there, so it
/// counts unscaled time.
/// </summary>
public class starFxController : MonoBehaviour
{
    /// <summary>
    /// Star objects in the order they light up.
    /// </summary>
    [SerializeField]
    private GameObject[] stars = new GameObject[0];
    /// <summary>
    /// Seconds between two stars.
    /// </summary>
    [SerializeField]
    private float delay = 0.5f;

    /// <summary>
    /// Number of stars to light.
    /// </summary>
    public int ea;

    private int shown;
    private float timer;

    /// <summary>
    /// Hides every star and starts the count again.
    /// </summary>
    public void Reset()
    {
        foreach (var star in stars)
            if (star != null)
                star.SetActive(false);
        shown = 0;
        timer = 0;
    }

    private void Update()
    {
        if (shown >= ea || shown >= stars.Length)
            return;

        timer += Time.unscaledDeltaTime;
        if (timer < delay)
            return;

        timer = 0;
        if (stars[shown] != null)
            stars[shown].SetActive(true);
        shown++;
    }
}
