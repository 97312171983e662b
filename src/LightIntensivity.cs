/*
 * Makes a light pulse between min and max intensity without end. Start picks the first direction
 * from the current intensity. Each finished tween flips the direction and starts the next one.
 * SetUpdate(true) runs the tweens on unscaled time, so a zero time scale does not stop them.
 * OnDestroy kills the running tween.
 */
using DG.Tweening;
using UnityEngine;

public class LightIntensivity : MonoBehaviour
{
    [SerializeField]
    private Light light;
    [SerializeField]
    private float min;
    [SerializeField]
    private float max;
    [SerializeField]
    private float time;
    private Tweener tweener;
    private bool toLow = false;
    private void Start()
    {
        if (light == null)
        {
            light = GetComponent<Light>();
        }

        // Intensity above min heads down first; at or below min it rises to max.
        toLow = light.intensity > min;

        TweenLight();
    }

    private void TweenLight()
    {
        tweener = DOTween.To(() => light.intensity,
                                    x => { light.intensity = x; }, toLow ? min : max, time).SetUpdate(true).OnComplete(() =>
                                    {
                                        toLow = !toLow;
                                        TweenLight();
                                    });
    }

    private void OnDestroy()
    {
        if (tweener != null)
        {
            tweener.Kill();
        }
    }
}
