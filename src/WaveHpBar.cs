/*
 * Tracks the remaining hit points of all waves and animates a fill bar to their fraction of the
 * total. Adding a wave raises both totals by its hp, and each unit death subtracts that unit's
 * maximum hp. An external SetHpBar message sets both values directly.
 */
using DG.Tweening;
using UnityEngine;

public class WaveHpBar : MonoBehaviour
{

    [SerializeField] UITexture foreground;

    Tweener fillTween;
    private float maxHp;
    private float currentHp;

    private float timeToAnimate = .1f;

    private void Awake()
    {
        Messenger<float, float>.AddListener("SetHpBar", SetValue);
        Messenger<float>.AddListener("AddNewWave", AddNewWave);
        Messenger<UnitBase>.AddListener("Object_Die_End", UnitDieStart);

        SetValue(maxHp, currentHp);
        DOTween.Init();
    }

    private void OnDestroy()
    {
        Messenger<float, float>.RemoveListener("SetHpBar", SetValue);
        Messenger<float>.RemoveListener("AddNewWave", AddNewWave);
        Messenger<UnitBase>.RemoveListener("Object_Die_End", UnitDieStart);
    }

    private void UnitDieStart(UnitBase unit)
    {
        if (unit == null){ return; }

        currentHp -= unit.MaxHP;
        SetValue(maxHp, currentHp);
    }

    private void AddNewWave(float hp)
    {
        // Example: with 200 left, a 300 hp wave gives a max and current of 500 each, so the bar is
        // full.
        maxHp = currentHp + hp;
        currentHp = currentHp + hp;

        SetValue(maxHp, currentHp);
    }

    // Use this for initialization
    void Start()
    {
        foreground.fillAmount = 0;
    }

    public void SetValue(float value)
    {
        // Finishes any running tween first, so tweens never overlap and the new one starts from
        // the final value.
        if (fillTween != null && !fillTween.IsComplete())
        {
            fillTween.Complete();
        }

        if (value < 0){ value = 0; }
        if (value > 1){ value = 1; }

        fillTween = DOTween.To(x => { foreground.fillAmount = x;}, foreground.fillAmount, value, timeToAnimate);
    }

    public void SetValue(float max, float current)
    {
        // A max of zero becomes 1 to avoid dividing by zero. The ratio is then clamped to 0..1.
        if (max == 0){ max = 1; }
        SetValue(current / max);
    }
}
