/*
 * Colours a row of sprites for a speed-up or braking block. SetSpeedEffect sets a dark blue or
 * dark red idle tint. Activate fades each sprite to bright blue or red, or back to the idle tint,
 * and then toggles that sprite's glow object.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class SpeedBlockVisualEffect : MonoBehaviour
{
	[SerializeField]
    List<SpriteRenderer> spriteList;
    [SerializeField]
    List<GameObject> glowList;

    private bool acceleration = true;

    Color accelInactive = new Color(0, 0, 0.5f, 1);
    Color breakingInactive = new Color(0.5f, 0, 0, 1);

    public void SetSpeedEffect(bool acceleration)
    {
        this.acceleration = acceleration;
        foreach (var item in spriteList)
        {
            item.color = acceleration ? accelInactive : breakingInactive;
        }
    }

    public void Activate(bool activate)
    {
        float delayPerItem = 0.5f;
        // Sprites start 0.5 s apart and each fade lasts 1 s, so sprite 2 runs from 1 s to 2 s.
        // glowList needs as many entries as spriteList.
        for (int i = 0; i < spriteList.Count; i++)
        {
            // k copies i so each closure keeps its own index.
            int k = i;
            DOTween.To(() => spriteList[k].color,
                    x => { spriteList[k].color = x; },
                    activate ? acceleration ? Color.blue : Color.red : acceleration ? accelInactive : breakingInactive,
                    1).SetDelay(delayPerItem * k).OnComplete(() =>
                    {
                        glowList[k].SetActive(activate);
                    });
        }
    }
}
