using DG.Tweening;
using UnityEngine;

public class Basics : MonoBehaviour
{
    public Transform cubeA;
    public Transform cubeB;

    /// <summary>
    /// Init: no recycling, safe mode on, only errors logged. Both cubes move by (-2,2,0) relative
    /// to their start in 1 s and yo-yo forever between the two points.
    /// </summary>
    void Start()
    {
        // Setup DOTween
        // If you don't call this the first time you use DOTween you're likely to experience lags

        // OPTIONAL SETUP
        DOTween.Init(false, true, LogBehaviour.ErrorsOnly)
        ;

        // Tween a Transform

        cubeA.DOMove(new Vector3(-2f, 2f, 0f), 1)
             .SetRelative()
             .SetLoops(-1, LoopType.Yoyo);


        // Same motion, the long way:
        // Tween a Vector3 property of an object via a custom getter and setter

        DOTween.To(
            () => cubeB.position,

            x => cubeB.position = x,

            new Vector3(-2f, 2f, 0f), 1
               )

            // mark as relative
            .SetRelative()

            // endless looping
            .SetLoops(-1, LoopType.Yoyo);

    }
}
