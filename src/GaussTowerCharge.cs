/*
 * Plays a charge-up effect on a tower. Charge shrinks two objects to scale 0.1 and starts a
 * coroutine. After a third of the given time, that coroutine starts the sparks and grows both
 * objects to 0.5 over the remaining two thirds. A repeated Charge kills unfinished tweens first,
 * so each call restarts the effect from the small scale.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class GaussTowerCharge : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem sparks;
    [SerializeField]
    private GameObject o1;
    [SerializeField]
    private GameObject o2;
    private Tweener o1Tweener;
    private Tweener o2Tweener;

    public void Activate(bool activate)
    {
        gameObject.SetActive(activate);
    }

    public void Charge(float time)
    {
        // Only o1Tweener is checked because both tweeners are always created together in the
        // coroutine.
        if (o1Tweener != null && !o1Tweener.IsComplete())
        {
            o1Tweener.Kill();
            o2Tweener.Kill();
            sparks.Stop();
        }

        o1.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        o2.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);

        // A charge still running would stop the new sparks early.
        StopAllCoroutines();
        StartCoroutine(ChargeCorotine(time));
    }

    IEnumerator ChargeCorotine(float time)
    {
        yield return new WaitForSeconds(time / 3f);

        sparks.Play();

        o1Tweener = o1.transform.DOScale(new Vector3(0.5f, 0.5f, 0.5f), time - time / 3f);
        o2Tweener = o2.transform.DOScale(new Vector3(0.5f, 0.5f, 0.5f), time - time / 3f);

        // The sparks stop 0.01 s before the growth ends. With time 3, the coroutine waits 1 s,
        // growth runs 2 s, and the sparks stop 1.99 s into it.
        yield return new WaitForSeconds(time - time / 3f - 0.01f);
        sparks.Stop();
    }
}
