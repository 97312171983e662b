/*
 * Fills the tower panel from a TowerBase: five module slots, upgrade cost and whether it can be
 * afforded, sell value and level. It also shows range, area, damage and attack speed for the first
 * attacker, each with its change at the next level. Init places a range circle in the world at the
 * tower, sized from the attack range. Hide turns that circle off, and UpdateView refreshes only
 * the upgrade button's state.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class TowerManagerView : MonoBehaviour
{

    [SerializeField]
    private UISprite[] ModeSprites;
    [SerializeField] 
    private UISprite[] modeFrames;
    [SerializeField]
    private UILabel costLabel;
    [SerializeField]
    private UILabel costTitle;
    [SerializeField]
    private UILabel upgradeButtonTitle;
    [SerializeField]
    private UILabel sellCostLabel;
    [SerializeField]
    private UILabel sellCostTitle;
    [SerializeField]
    private UILabel sellButtonTitle;
    [SerializeField]
    private UISprite button;
    [SerializeField]
    private UILabel speedLabel;
    [SerializeField]
    private UILabel damageLabel;

    [SerializeField]
    private Transform RangeView;

    [SerializeField]
    private UILabel AOERangeLabel;
    [SerializeField]
    private UILabel RangeLabel;
    private Collider col;
    [SerializeField]
    private UILabel levellabel;
    private const string DefaultSpriteName = "delete";
    [SerializeField]
    private GameObject towerRangePrefab;

    private void Awake()
    {
        // UpdateView switches this collider, so an upgrade that cannot be afforded cannot be
        // clicked.
        col = button.GetComponent<Collider>();

        costTitle.text = I2.Loc.ScriptLocalization.Get("GameScene/gs_upgrade_title").ToUpper();
        sellCostTitle.text = I2.Loc.ScriptLocalization.Get("GameScene/gs_sell_title").ToUpper();
        upgradeButtonTitle.text = I2.Loc.ScriptLocalization.Get("GameScene/gs_upgrade_button").ToUpper();
        sellButtonTitle.text = I2.Loc.ScriptLocalization.Get("GameScene/gs_sell_button").ToUpper();
    }

    public void Init(TowerBase bas)
    {
        if(RangeView == null)
        {
            // The range circle is created from the prefab under the UnitsMap object on the first
            // Init and reused afterwards.
            RangeView = NGUITools.AddChild(GameObject.Find("UnitsMap"), towerRangePrefab).transform;
        }
        SetModeSprites(bas.MyLevel, bas.MyPrototype.MyModes);
        // At max level the cost and upgrade button are hidden and no next-level changes are
        // appended.
        costLabel.gameObject.SetActive(!bas.IsMaxLevel);
        costTitle.gameObject.SetActive(!bas.IsMaxLevel);
        button.gameObject.SetActive(!bas.IsMaxLevel);
        
        sellCostLabel.text = string.Empty + bas.GetSpendEnergy;
        costLabel.text = bas.LevelUpCost.ToString();
        UpdateView(EnergyGenerator.Link.CanBuy(bas.LevelUpCost));

        levellabel.text = I2.Loc.ScriptLocalization.Get("basis/basis_level").ToUpper() + " " + bas.MyLevel;
        if (bas.MyAttackers.Length > 0 && bas.MyAttackers[0] != null)
        {
            RangeView.gameObject.SetActive(true);
            // The scale is twice the range on x and y; a MaxRange of 3 gives (6, 6, 2).
            RangeView.localScale = new Vector3(bas.MyAttackers[0].MaxRange, bas.MyAttackers[0].MaxRange, 1) * 2;
            RangeView.position = bas.Position;

            RangeLabel.text = I2.Loc.ScriptLocalization.Get("basis/basis_range_title").ToUpper() + " " + string.Format("{0:F0}", bas.MyAttackers[0].MaxRange);
            AOERangeLabel.text = I2.Loc.ScriptLocalization.Get("basis/basis_aoe_title").ToUpper() + " " + string.Format("{0:F1}", bas.MyAttackers[0].AOERange);
            damageLabel.text = I2.Loc.ScriptLocalization.Get("basis/basis_damage_title").ToUpper() + " " + string.Format("{0:F0}", bas.MyAttackers[0].Damage);
            speedLabel.text = I2.Loc.ScriptLocalization.Get("basis/basis_atack_speed_title").ToUpper() + " " + string.Format("{0:F0}", bas.MyAttackers[0].AttackSpeed);

            if (!bas.IsMaxLevel)
            {
                TowerStats next = bas.GetNextTowerStats();
                // Each change is appended after the current value; range and area changes keep one
                // decimal.
                damageLabel.text += NextLevelText(bas.MyAttackers[0].Damage, next.Damage, 0);
                speedLabel.text += NextLevelText(bas.MyAttackers[0].AttackSpeed, next.AtkSpeed, 0);
                RangeLabel.text += NextLevelText(bas.MyAttackers[0].MaxRange, next.Range, 1);
                AOERangeLabel.text += NextLevelText(bas.MyAttackers[0].AOERange, next.AOE, 1);
            }
        }
    }

    private void SetModeSprites (int level, ModulePrototype[] all)
    {
        // Always fills five slots, so ModeSprites, modeFrames and all must each hold at least five
        // entries.
        for (int i = 0; i < 5; i++)
        {
            UISprite sprite = ModeSprites[i];
            ModulePrototype proto = all[i];

            // An empty slot falls back to the delete sprite, which also selects the empty frame
            // below.
            sprite.spriteName = proto?.SpriteName ?? DefaultSpriteName;

            // Integer division unlocks one slot per two levels: at level 5, level/2 is 2, so slots
            // 0 and 1 are lit.
            if (i < level/2)
            {
                ModeSprites[i].color = Color.white;
                modeFrames[i].spriteName = ModeSprites[i].spriteName == DefaultSpriteName ? "gs_empty_mod_frame" : "gs_active_mod_frame";
            }
            else
            {
                ModeSprites[i].color = Color.gray;
                // A greyed slot gets the next-level frame when (i + 1) * 2 equals level + 1; at
                // level 5 that is slot 2, and at even levels no slot matches.
                modeFrames[i].spriteName = ModeSprites[i].spriteName == DefaultSpriteName ? "gs_empty_mod_frame" : (((i + 1) * 2) == level + 1 ? "gs_next_level_mod_frame" : "gs_empty_mod_frame");
            }
        }
    }

    private string NextLevelText(float current, float next, int decimalPlaces)
    {
        // Equal values add nothing to the label.
        if(current == next)
        {
            return string.Empty;
        }

        if(decimalPlaces == 0)
        {
            // For 10 now and 14 next with no decimals the result is [33FFB7]+4; a drop gives the
            // red tag and a minus sign.
            return (GetColor(current, next) + string.Format("{0:F0}", Math.Abs(next - current)));
        }
        else 
        {
            return GetColor(current, next) + string.Format("{0:F1}", Math.Abs(next - current));
        }
    }

    private string GetColor(float current, float next)
    {
        // The NGUI colour tag applies to the rest of the label text.
        return current < next ? "[33FFB7]+" : "[ff0000]-";
    }

    public void Hide()
    {
        if(RangeView != null)
        {
            RangeView.gameObject.SetActive(false);
        }
    }

    public void UpdateView(bool canBuy)
    {
        button.spriteName = canBuy ? "button_active" : "button_inactive";
        costTitle.color = canBuy ? Color.white : Color.gray;
        costLabel.color = canBuy ? Color.white : Color.gray;
        upgradeButtonTitle.color = canBuy ? Color.white : Color.gray;

        if (col != null)
        {
            // Without a collider only the colours change.
            col.enabled = canBuy;
        }
    }
}
