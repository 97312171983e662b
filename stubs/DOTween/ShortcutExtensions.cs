// Stand-in for DOTween's ShortcutExtensions (DG.Tweening): Transform tweens (move, local move, rotate, scale) that die silently with their object.
using UnityEngine;

namespace DG.Tweening {
  public static class ShortcutExtensions {
    /// <summary>
    /// DOTween's DOMove also takes an optional snapping flag that rounds values to whole numbers;
    /// this stub has no such parameter.
    /// </summary>
    public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) {
      return DOTween.Add(new TweenerCore<Vector3>(() => target.position, x => target.position = x, endValue, duration, TweenMath.Vector3Ops, target));
    }

    public static Tweener DOMoveX(this Transform target, float endValue, float duration) {
      return DOTween.Add(new TweenerCore<float>(() => target.position.x, x => {
        Vector3 p = target.position;
        p.x = x;
        target.position = p;
      }, endValue, duration, TweenMath.FloatOps, target));
    }

    public static Tweener DOMoveY(this Transform target, float endValue, float duration) {
      return DOTween.Add(new TweenerCore<float>(() => target.position.y, y => {
        Vector3 p = target.position;
        p.y = y;
        target.position = p;
      }, endValue, duration, TweenMath.FloatOps, target));
    }

    public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration) {
      return DOTween.Add(new TweenerCore<Vector3>(() => target.localPosition, x => target.localPosition = x, endValue, duration, TweenMath.Vector3Ops, target));
    }

    /// <summary>To the given euler angles, each axis the short way round.</summary>
    public static Tweener DORotate(this Transform target, Vector3 endValue, float duration) {
      // Unlike DOTween's DORotate, this stub takes no RotateMode argument, so the other rotation
      // modes are unavailable.
      return DOTween.Add(new TweenerCore<Vector3>(() => target.eulerAngles, x => target.eulerAngles = x, endValue, duration, TweenMath.EulerOps, target));
    }

    public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) {
      return DOTween.Add(new TweenerCore<Vector3>(() => target.localScale, x => target.localScale = x, endValue, duration, TweenMath.Vector3Ops, target));
    }

    public static Tweener DOScaleY(this Transform target, float endValue, float duration) {
      return DOTween.Add(new TweenerCore<float>(() => target.localScale.y, y => {
        Vector3 s = target.localScale;
        s.y = y;
        target.localScale = s;
      }, endValue, duration, TweenMath.FloatOps, target));
    }
  }
}
