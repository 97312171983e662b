/*
 * Pulses the alpha of a sprite, an NGUI sprite, or both, between minTransparency and
 * maxTransparency percent. Each tick moves alpha by 0.01 and is timed on real time, so the time
 * scale has no effect. Start sets the tick interval so one sweep from min to max takes loopTime.
 * Both sprites share one direction flag, so when both are set, the NGUI sprite's bounds have the
 * last word.
 */
using UnityEngine;

public class TransparencyChange : MonoBehaviour
{
    [SerializeField]
    int minTransparency;
    [SerializeField]
    int maxTransparency;
    [SerializeField]
    float loopTime;
    [SerializeField]
    SpriteRenderer spriteToChange;
    [SerializeField]
    UISprite nguiSpriteToChange;

    float timePerTick;
    float timeFromLastUpdate;
    float timeNow;

    bool toLow = true;

    void Start()
    {
        // One tick per percent point: min 20, max 80 and loopTime 3 give 3 / 60 = 0.05 s. Equal
        // bounds divide by zero, and with a positive loopTime the interval becomes infinite, so no
        // tick runs.
        timePerTick = loopTime / (maxTransparency - minTransparency);
    }

    void Update()
    {
        timeNow = Time.realtimeSinceStartup;
        // timeFromLastUpdate starts at 0, so the first tick comes once real time since startup
        // passes one interval.
        if ( timeNow - timeFromLastUpdate > timePerTick )
        {
            if (spriteToChange != null)
            {
                spriteToChange.color = toLow ? new Color(spriteToChange.color.r,
                                                        spriteToChange.color.g,
                                                        spriteToChange.color.b,
                                                        spriteToChange.color.a - 0.01f) :
                                                        new Color(spriteToChange.color.r,
                                                        spriteToChange.color.g,
                                                        spriteToChange.color.b,
                                                        spriteToChange.color.a + 0.01f);

                // The direction flips one step before each bound. With max 80, alpha above 0.79
                // turns downward; with min 20, alpha below 0.21 turns upward.
                if (spriteToChange.color.a > (maxTransparency - 1) / 100f)
                {
                    toLow = true;
                }

                if (spriteToChange.color.a < (minTransparency + 1) / 100f)
                {
                    toLow = false;
                }
            }

            if (nguiSpriteToChange != null)
            {
                nguiSpriteToChange.color = toLow ? new Color(nguiSpriteToChange.color.r,
                                                        nguiSpriteToChange.color.g,
                                                        nguiSpriteToChange.color.b,
                                                        nguiSpriteToChange.color.a - 0.01f) :
                                                        new Color(nguiSpriteToChange.color.r,
                                                        nguiSpriteToChange.color.g,
                                                        nguiSpriteToChange.color.b,
                                                        nguiSpriteToChange.color.a + 0.01f);

                if (nguiSpriteToChange.color.a > (maxTransparency - 1) / 100f)
                {
                    toLow = true;
                }

                if (nguiSpriteToChange.color.a < (minTransparency + 1) / 100f)
                {
                    toLow = false;
                }
            }
            // The timestamp is taken after the step, so there is at most one step per frame,
            // however long the frame was.
            timeFromLastUpdate = Time.realtimeSinceStartup;
        }
    }
}
