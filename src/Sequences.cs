/*
 * Raises and rotates the target, then flattens it, while sliding it 4 units sideways. The sequence
 * plays four times, alternating direction.
 */
using DG.Tweening;
using UnityEngine;

public class Sequences : MonoBehaviour
{
    public Transform target;

    void Start()
    {
        Sequence mySequence = DOTween.Sequence();
        mySequence.Append(target.DOMoveY(2, 1));
        mySequence.Join(target.DORotate(new Vector3(0, 135, 0), 1));
        mySequence.Append(target.DOScaleY(0.2f, 1));
        // Duration() is 2 here, so the sideways move spans both steps.
        mySequence.Insert(0, target.DOMoveX(4, mySequence.Duration()).
            SetRelative());
        mySequence.SetLoops(4, LoopType.Yoyo);

    }
}
