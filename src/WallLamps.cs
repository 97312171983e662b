/*
 * Animates two sprites as a light running along a wall. Awake makes both lamps transparent. Each
 * lamp fades in to maxAlpha over 0.3 s, then starts fading out while the other lamp moves to the
 * next slot and fades in. The cycle repeats without end.
 */
using DG.Tweening;
using UnityEngine;

public class WallLamps : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer lamp1;
    [SerializeField]
    private SpriteRenderer lamp2;

    [SerializeField]
    private int quantity;
    [SerializeField]
    private float maxAlpha;

    [SerializeField]
    bool invert;

    private int current;
    private bool isLamp1;


    private SpriteRenderer nextLamp;

    private float timeToAnimate = 0.3f;






    private void Awake()
    {
        lamp1.color = new Color(lamp1.color.r, lamp1.color.g, lamp1.color.b, 0);
        lamp2.color = new Color(lamp2.color.r, lamp2.color.g, lamp2.color.b, 0);
    }

    private void Start()
    {
        current = 0;
        isLamp1 = true;

        // invert makes lamp2 light first and reverses the direction of the run.
        ToBright(invert ? lamp2 : lamp1);
    }

    private void ToBright(SpriteRenderer lamp)
    {
        DOTween.To(
        () => lamp.color, x => { lamp.color = x; },
        new Color(lamp.color.r, lamp.color.g, lamp.color.b, maxAlpha), timeToAnimate).OnComplete(() =>
        {
            ToDark(lamp);
        });
    }

    private void ToDark(SpriteRenderer lamp)
    {
        DOTween.To(
        () => lamp.color, x => { lamp.color = x; },
        new Color(lamp.color.r, lamp.color.g, lamp.color.b, 0), timeToAnimate);

        nextLamp = lamp == lamp1 ? lamp2 : lamp1;

        // current cycles from 0 to quantity - 1. With quantity 3 and current 0, 1, 2, x is 2, 0,
        // -2, or 0, 2, 4 when inverted.
        current = current >= quantity - 1 ? 0 : current + 1;
        nextLamp.transform.localPosition = new Vector3(invert ? current * 2 : 2 - current * 2, nextLamp.transform.localPosition.y, nextLamp.transform.localPosition.z);

        ToBright(nextLamp);
    }
}
