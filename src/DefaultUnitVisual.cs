/*
 * Drives how a unit looks: it picks one of several serialized model variants, shows an element
 * shield or a black shield sized to that model, keeps an HP bar and a shield bar, and plays a
 * short death effect. AddEvents hooks the visual to its UnitBase and that unit's target, so shield
 * damage, shield loss and changes in attackability arrive as events. Shield size always reads
 * whichever model ActivateModel last made current. On death the shield, model and shield bar are
 * hidden, dieObject shows for one second, and control then returns to the base's DieEnd.
 */
using System.Collections;
using DefaultNamespace;
using UnityEngine;

public class DefaultUnitVisual : UnitVisual
{
    public Sprite Air;
    public Sprite Fire;
    public Sprite Earth;
    public Sprite Water;

    public GameObject FireShield;
    public GameObject WaterShield;
    public GameObject EarthShield;
    public GameObject AirShield;
    public GameObject BlackShield;
    /// <summary>
    /// Only shield object shown through this class; every SetShield call hides it before it is
    /// replaced.
    /// </summary>
    GameObject CurrentShield;

    /// <summary>
    /// Scaled per model variant in ActivateModel.
    /// </summary>
    [SerializeField] protected Transform HpCanvas;
    /// <summary>
    /// If not assigned in the inspector, OnLoad builds one from the same prefab as the HP bar.
    /// </summary>
    [SerializeField] protected HPBarController ShieldBar;
    [SerializeField] private GameObject dieObject;
    [SerializeField] private GameObject effectObject;

    DG.Tweening.Tweener offsetTweener;

    private float time;

    public UnitModelData DefaultModel;

    public UnitModelData BigBossModel;

    public UnitModelData SmallBossModel;

    public UnitModelData FastBossModel;

    public UnitModelData FastModel;

    public UnitModelData Default2Model;
    public UnitModelData SemiFastModel;
    public UnitModelData LaserResistModel;

    public UnitModelData RocketDisabler;

    /// <summary>
    /// Model variant in use; material changes, shield size and hiding on death all act on it.
    /// </summary>
    public UnitModelData CurrentModelData;
    public UnitModelData HydraModel;
    public UnitModelData MinionModel;
    public UnitModelData TowerDisabler;
    public UnitModelData Paladin;
    private float tmp = 10;
    private float maxTime = 15;
    private float minTime = 5;

    #region Event Handling

    /// <summary>
    /// An unattackable target that still has HP gets the black shield, and an attackable one gets
    /// its element shield. An unattackable target with zero HP changes nothing here.
    /// </summary>
    void OnTargetStateChange(ITarget t)
    {
        if (!t.EnabledToAttack && t.HP > 0)
        {
            SetShield(BlackShield);
            return;
        }

        if (t.EnabledToAttack)
        {
            // SetShield(ElementType) shows nothing for this element if the shield is already used
            // up.
            SetShield(((MyBase as UnitBase).myTarget as UnitTarget).MyElement.EType);
            return;
        }
    }

    /// <summary>
    /// Only the two slow buff types tint the model, and the buff's end callback puts the default
    /// material back.
    /// </summary>
    public override void AddEffect(Buff buff)
    {
        if (buff.BuffType == typeof(SlowOnHit) || buff.BuffType == typeof(AOESlowOnKill))
        {
            CurrentModelData.SetSlowMaterial();
            buff.OnEnd += () => CurrentModelData.SetDefaultMaterial();
        }
    }

    /// <summary>
    /// UnSubscribe removes these same three handlers, so the two lists must stay matched.
    /// </summary>
    protected override void AddEvents()
    {
        base.AddEvents();
        (MyBase as UnitBase).OnShieldDamage += OnShieldDamage;
        (MyBase as UnitBase).OnShieldDestroyed += OnShieldDestroyed;
        (MyBase as UnitBase).myTarget.StateChangedEvent += OnTargetStateChange;
    }

    protected override void UnSubscribe()
    {
        base.UnSubscribe();
        (MyBase as UnitBase).OnShieldDamage -= OnShieldDamage;
        (MyBase as UnitBase).OnShieldDestroyed -= OnShieldDestroyed;
        (MyBase as UnitBase).myTarget.StateChangedEvent -= OnTargetStateChange;
    }

    private void OnShieldDestroyed()
    {
        if (CurrentShield != null)
            CurrentShield.SetActive(false);

        if (ShieldBar != null)
            ShieldBar.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the remaining fraction of the shield, e.g. Shield 30 of MaxShield 120 gives 0.25.
    /// </summary>
    private void OnShieldDamage()
    {
        if (ShieldBar != null && MyBase != null && MyBase.myTarget != null)
            ShieldBar.Value = (MyBase.myTarget as UnitTarget).Shield / (MyBase.myTarget as UnitTarget).MaxShield;
    }

    #endregion

    protected override void RestoreMaterials()
    {
        CurrentModelData.RestoreMaterial();
    }

    protected override void SetMaterialToWhite()
    {
        CurrentModelData.SetUnknownMaterial(null);
    }

    /// <summary>
    /// When no base is set, it is looked up on the grandparent transform. The visual then registers
    /// itself and its attack point with the base. Bars that are not assigned are created from the
    /// hpBar resource, placed beside this visual 3 units up and scaled to a tenth.
    /// </summary>
    protected override void OnLoad()
    {
        if (MyBase == null)
            if (transform.parent != null && transform.parent.parent != null)
                MyBase = transform.parent.parent.GetComponent<IBaseControl>();


        MyBase.SetUnitVisual(this);
        MyBase.SetAttackPoint(AttackPoint);

        if (HpBar == null)
        {
            var prefab = Resources.Load("Models\\hpBar") as GameObject;
            var bar = Instantiate(prefab);
            bar.transform.parent = transform.parent;
            bar.transform.rotation = Quaternion.identity;
            bar.transform.localPosition = new Vector3(0, 3, 0);
            bar.transform.localScale = Vector3.one * 0.1f;
            HpBar = bar.GetComponent<HPBarController>();
        }

        // The HP bar starts full on each load. The shield bar's value is set later, by SetShield.
        if (HpBar != null) HpBar.Value = 1;

        if (ShieldBar == null)
        {
            var prefab = Resources.Load("Models\\hpBar") as GameObject;
            var bar = Instantiate(prefab);
            bar.transform.parent = transform.parent;
            bar.transform.rotation = Quaternion.identity;
            bar.transform.localPosition = new Vector3(0, 3, 0);
            bar.transform.localScale = Vector3.one * 0.1f;
            ShieldBar = bar.GetComponent<HPBarController>();
        }
    }

    protected override void OnDieStartEvent(IBaseControl ibc)
    {
        CompleteAllTween();
        StartCoroutine(DieDelay());
    }

    /// <summary>
    /// Scaled time applies to the one-second wait. For a UnitBase, DieEnd returns the unit to the
    /// pool.
    /// </summary>
    IEnumerator DieDelay()
    {
        if (CurrentShield != null)
            CurrentShield.SetActive(false);
        if (CurrentModelData != null)
        {
            CurrentModelData.gameObject?.SetActive(false);
        }

        if (ShieldBar != null)
            ShieldBar.gameObject.SetActive(false);
        dieObject.SetActive(true);
        yield return new WaitForSeconds(1);
        MyBase.DieEnd();
    }

    /// <summary>
    /// A pooled unit can come back here after an earlier death, so the death object, shield and
    /// material are reset on every spawn.
    /// </summary>
    protected override void OnSpawnStartEvent()
    {
        base.OnSpawnStartEvent();
        dieObject.SetActive(false);
        SetShield(BlackShield);
        CurrentModelData.SetDefaultMaterial();
    }

    /// <summary>
    /// Does not check HasShield and leaves the shield bar hidden. It is used for the black shield
    /// shown while the target is unattackable.
    /// </summary>
    public void SetShield(GameObject go)
    {
        if (CurrentShield != null)
            CurrentShield.SetActive(false);
        if (ShieldBar != null)
            ShieldBar.gameObject.SetActive(false);
        CurrentShield = go;
        // Scale is the model's ShildSize times the model's x scale, e.g. ShildSize (2,2,2) on a
        // Hydra at 0.7 gives (1.4,1.4,1.4).
        CurrentShield.transform.localScale = CurrentModelData.ShildSize * CurrentModel.transform.localScale.x;
        CurrentShield.SetActive(true);
    }

    /// <summary>
    /// The old shield is always hidden first, so when the target has no shield left the call ends
    /// with nothing shown.
    /// </summary>
    public void SetShield(ElementType type)
    {
        if (CurrentShield != null)
            CurrentShield.SetActive(false);
        if (!(MyBase.myTarget as UnitTarget).HasShield) return;
        if (ShieldBar != null)
            ShieldBar.gameObject.SetActive(false);
        switch (type)
        {
            case ElementType.Air:
                CurrentShield = AirShield;
                break;
            case ElementType.Earth:
                CurrentShield = EarthShield;
                break;
            case ElementType.Water:
                CurrentShield = WaterShield;
                break;
            case ElementType.Fire:
                CurrentShield = FireShield;

                break;

            // None leaves no shield and a hidden bar.
            case ElementType.None:

                CurrentShield = null;
                break;
        }

        // Showing an element shield also shows the shield bar at full, even before any damage.
        if (CurrentShield != null)
        {
            CurrentShield.transform.localScale = CurrentModelData.ShildSize * CurrentModel.transform.localScale.x;
            CurrentShield.SetActive(true);
            if (ShieldBar != null)
            {
                ShieldBar.gameObject.SetActive(true);
                ShieldBar.Value = 1;
            }
        }
    }

    /// <summary>
    /// Hides the old model, picks the new variant and the HP canvas scale, and then shows the new
    /// model. CurrentModel is updated last, so later shield sizing reads this model's transform.
    /// </summary>
    public void ActivateModel(ModelEnum model)
    {
        // Cases that set no scale, such as LaserResist, keep this scale of 1.
        HpCanvas.localScale = Vector3.one;
        CurrentModelData.gameObject.SetActive(false);
        switch (model)
        {
            case ModelEnum.Default:
                CurrentModelData = DefaultModel;
                HpCanvas.localScale = Vector3.one * 0.8f;
                break;
            case ModelEnum.BigBoss:
                CurrentModelData = BigBossModel;
                HpCanvas.localScale = Vector3.one * 1.4f;
                break;
            case ModelEnum.SmallBoss:
                HpCanvas.localScale = Vector3.one * 1.2f;
                CurrentModelData = SmallBossModel;
                break;
            case ModelEnum.FastBoss:
                HpCanvas.localScale = Vector3.one * 1.2f;
                CurrentModelData = FastBossModel;
                break;
            case ModelEnum.Fast:
                HpCanvas.localScale = Vector3.one * 0.85f;
                CurrentModelData = FastModel;
                break;
            case ModelEnum.VeryFast:
                HpCanvas.localScale = Vector3.one * 0.7f;
                CurrentModelData = Default2Model;
                break;
            case ModelEnum.SemiBoss:
                HpCanvas.localScale = Vector3.one * 1.2f;
                CurrentModelData = SemiFastModel;
                break;
            case ModelEnum.LaserResist:
                CurrentModelData = LaserResistModel;
                break;
            case ModelEnum.RocketDisabler:
                HpCanvas.localScale = Vector3.one * 1.1f;
                CurrentModelData = RocketDisabler; 
                break;
            // The three hydra sizes share one model, so every case resets its scale; a smaller
            // scale would otherwise carry over from an earlier use.
            case ModelEnum.HugeHydra:
                HpCanvas.localScale = Vector3.one * 1.5f;
                CurrentModelData = HydraModel;
                HydraModel.transform.localScale = Vector3.one * 1.2f;
                break;
            case ModelEnum.BigHydra:
                 HpCanvas.localScale = Vector3.one * 1.2f;
                CurrentModelData = HydraModel;
                HydraModel.transform.localScale = Vector3.one * 1f;
                break;
            case ModelEnum.Hydra:
                HpCanvas.localScale = Vector3.one;
                CurrentModelData = HydraModel;
                HydraModel.transform.localScale = Vector3.one * 0.7f;
                break;
            case ModelEnum.Minion:
                HpCanvas.localScale = Vector3.one * 0.7f;
                CurrentModelData = MinionModel;
                break;
            case ModelEnum.TowerOnKillDisabler:
                HpCanvas.localScale = Vector3.one;
                CurrentModelData = TowerDisabler;
                break;
            case ModelEnum.Paladin:
                HpCanvas.localScale = Vector3.one;
                CurrentModelData = Paladin;
                break;
        }


        // Hidden in the first steps, so this is the single model left active.
        CurrentModelData.gameObject.SetActive(true);
        CurrentModel = CurrentModelData.gameObject;
    }
}
