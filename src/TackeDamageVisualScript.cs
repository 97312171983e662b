/*
 * Sends one point of normal damage to the assigned UnitVisual every timePerDamage seconds and logs
 * when it does.
 */
using UnityEngine;

public class TackeDamageVisualScript : MonoBehaviour
{
    [SerializeField]
    private UnitVisual visual;
    public float lastTime = 0;
    public float timePerDamage = 2;

    private void Start()
    {
        lastTime = Time.time;
    }

    private void Update()
    {
        // With lastTime 10 and timePerDamage 2, the first frame after 12 seconds fires.
        if (Time.time > lastTime + timePerDamage)
        {
            visual.OnTakeDamage(1, DamageType.NORMAL);
            lastTime = Time.time;
            Debug.LogError("last time " + lastTime);
        }
    }
}
