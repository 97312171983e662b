/*
 * Panel for viewing and upgrading three skills and picking the active one. Show opens it on the
 * stored active skill, and the three skill buttons call Init. Init hides every sub-panel, then
 * fills the title, level, current text and next-level text from SkillStaticData and localized
 * templates, and shows or hides the upgrade controls. Upgrading raises the level, broadcasts a
 * gold spend and redraws the panel; if gold is short, it offers the shop instead. Hide sets the
 * active-skill icon from activType and deactivates the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text.RegularExpressions;
using I2.Loc;

public class SkillConfigure : PanelView
{
    [SerializeField] UILabel titleLabel;
    [SerializeField] UILabel levelLabel;
    [SerializeField] UILabel descriptionLabel;
    [SerializeField] UILabel nextDescriptionLabel;
    [SerializeField] UILabel costlabel;
    [SerializeField] UILabel nextTitleLabel;

    [SerializeField] UISprite buttonUpp;
    [SerializeField] UISprite moneySprite;

    [SerializeField] UISprite activSkillSprite;

    [SerializeField] List<GameObject> list = new List<GameObject>();
    [SerializeField] GameObject descPanel;

    [SerializeField] UISprite ddSprite;
    [SerializeField] UISprite sSprite;
    [SerializeField] UISprite eSprite;

    /// <summary>
    /// The skill currently shown. It is set in Awake and by Init, and read by Hide, UseClick and
    /// UpgradeButtonClick.
    /// </summary>
    SkillType activType;
    /// <summary>
    /// Upgrade price of activType as of the last Init. Zero hides the upgrade controls.
    /// </summary>
    int cost;

    Regex rgx;

    /// <summary>
    /// The pattern is greedy: it matches from the first % to the last % in a template, and that
    /// whole span is replaced by the number.
    /// </summary>
    string patern = @"%(.*)%";

    private void Awake()
    {
        activType = SkillStaticData.GetActivSkill();
        // Starts hidden. Hide uses the stored active skill to set its icon.
        Hide();
    }

    // Use this for initialization
    void Start()
    {
    }

    private void Init(SkillType type)
    {
        // A blocked skill is ignored, and the panel keeps showing what it showed before.
        if (SkillStaticData.IsBlock(type)) { return; }

        // Runs before the switch so that only the chosen sub-panel and its highlighted sprite end
        // up active.
        HideAll();

        activType = type;

        rgx = new Regex(patern);

        switch (type)
        {
            case SkillType.DubleDame:
                ddSprite.spriteName = "mm_skill_dd_selected";
                list[0].gameObject.SetActive(true);
                titleLabel.text = ScriptLocalization.Get("skills/skill_dd_title");
                levelLabel.text = string.Empty;
                // Example: factor 0.5 with a template "Damage +%x%" gives "Damage +50", then a "%"
                // is appended. The time template gets the duration in the same way.
                descriptionLabel.text = ScriptLocalization.Get("skills/skill_dd_desc") + "\n" + rgx.Replace(ScriptLocalization.Get("skills/skill_damage_increase"), string.Empty + SkillStaticData.Factor(type) * 100) + "%\n" + rgx.Replace(ScriptLocalization.Get("skills/skill_time"), string.Empty + SkillStaticData.Duration(type));

                // The next-level text is written here only when the factor changes at the next
                // level.
                if (SkillStaticData.Factor(type) != SkillStaticData.NextFactor(type))
                {
                    nextDescriptionLabel.text = rgx.Replace(ScriptLocalization.Get("skills/skill_damage_increase"), string.Empty  + SkillStaticData.NextFactor(type) * 100);
                }
                break;
            case SkillType.Energy:
                eSprite.spriteName = "mm_skill_energy_selected";
                list[2].gameObject.SetActive(true);
                titleLabel.text = ScriptLocalization.Get("skills/skill_energy_title");
                levelLabel.text = string.Empty;
                descriptionLabel.text = ScriptLocalization.Get("skills/skill_energy_desc") + "\n" + rgx.Replace(ScriptLocalization.Get("skills/skill_energy_increase"), string.Empty + SkillStaticData.Factor(type) * 100) + "%\n" + rgx.Replace(ScriptLocalization.Get("skills/skill_time"), string.Empty + SkillStaticData.Duration(type));

                if (SkillStaticData.Factor(type) != SkillStaticData.NextFactor(type))
                {
                    nextDescriptionLabel.text = rgx.Replace(ScriptLocalization.Get("skills/skill_energy_increase"), string.Empty + SkillStaticData.NextFactor(type) * 100);
                }
                break;
            case SkillType.Stun:
                sSprite.spriteName = "mm_skill_stun_selected";
                list[1].gameObject.SetActive(true);
                titleLabel.text = ScriptLocalization.Get("skills/skill_stun_title");
                levelLabel.text = string.Empty;
                descriptionLabel.text = ScriptLocalization.Get("skills/skill_stun_desc") + "\n" + rgx.Replace(ScriptLocalization.Get("skills/skill_stun_damage"), string.Empty + SkillStaticData.Factor(type) * 100) + "%\n" + rgx.Replace(ScriptLocalization.Get("skills/skill_time"), string.Empty + SkillStaticData.Duration(type));
                if (SkillStaticData.Factor(type) != SkillStaticData.NextFactor(type))
                {
                    nextDescriptionLabel.text = rgx.Replace(ScriptLocalization.Get("skills/skill_stun_damage"), string.Empty + SkillStaticData.NextFactor(type) * 100);
                }
                break;
        }

        // Runs after the switch, so a duration change replaces any factor text written above.
        if (SkillStaticData.Duration(type) != SkillStaticData.NextDuration(type))
        {
            nextDescriptionLabel.text = rgx.Replace(ScriptLocalization.Get("skills/skill_time"), string.Empty + SkillStaticData.NextDuration(type));
        }

        // The shown level is the stored level plus one. For example, stored 2 shows as 3.
        levelLabel.text = ScriptLocalization.Get("level") + " " + (SkillStaticData.GetLevel(activType) + 1);
        cost = SkillStaticData.GetCost(activType);
        costlabel.text = cost + string.Empty;
        // A cost of zero hides the button, the next title and the next description.
        buttonUpp.gameObject.SetActive(cost != 0);
        nextTitleLabel.gameObject.SetActive(cost != 0);
        nextDescriptionLabel.gameObject.SetActive(cost != 0);
        // Both sprites show whether the current gold covers the cost.
        buttonUpp.spriteName = InventoryHolder.Link.CanSpendGold(cost) ? "button_active" : "button_inactive";
        moneySprite.spriteName = InventoryHolder.Link.CanSpendGold(cost) ? "money_icon" : "no_money_icon";
        descPanel.SetActive(true);
    }

    private void HideAll()
    {
        descPanel.SetActive(false);
        foreach (var subPanel in list)
        {
            subPanel.SetActive(false);
        }
        // Locked skills show the closed icon. The others go back to their unselected icon before
        // Init highlights one.
        ddSprite.spriteName = SkillStaticData.IsBlock(SkillType.DubleDame) ? "mm_skill_close" : "mm_skill_dd";
        sSprite.spriteName = SkillStaticData.IsBlock(SkillType.Stun) ? "mm_skill_close" : "mm_skill_stun";
        eSprite.spriteName = SkillStaticData.IsBlock(SkillType.Energy) ? "mm_skill_close" : "mm_skill_energy";
    }

    public override void Hide()
    {
        // A type outside these three cases leaves the icon unchanged.
        switch (activType)
        {
            case SkillType.DubleDame:
                activSkillSprite.spriteName = "mm_skill_dd";
                break;
            case SkillType.Energy:
                activSkillSprite.spriteName = "mm_skill_energy";
                break;
            case SkillType.Stun:
                activSkillSprite.spriteName = "mm_skill_stun";
                break;
        }
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Closes without updating activSkillSprite. ShowRealShop uses this when leaving for the shop.
    /// </summary>
    public void HideWithoutSaving()
    {
        gameObject.SetActive(false);
    }

    public override void Show()
    {
        gameObject.SetActive(true);
        // Reads the stored active skill each time the panel opens.
        Init(SkillStaticData.GetActivSkill());
    }

    public void UpgradeButtonClick()
    {
        if (InventoryHolder.Link.CanSpendGold(cost))
        {
            Messenger<string, float>.Broadcast("Play_sound", "buy_upgrade", 0.2f, MessengerMode.DONT_REQUIRE_LISTENER);


            // The level rises before the spend broadcast and Init, so the redraw shows the new
            // level and the next cost.
            SkillStaticData.LevelUp(activType);

            // The spend event carries a negative amount.
            Messenger<int>.Broadcast("spend_gold_event", -cost, MessengerMode.DONT_REQUIRE_LISTENER);
            Init(activType);
        }
        else
        {
            // ShowRealShop is passed as the action to run on confirmation.
            Messenger<System.Action, string>.Broadcast("show_confirm_window", ShowRealShop, ScriptLocalization.Get("you_do_not_have_money"), MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    private void ShowRealShop()
    {
        Messenger.Broadcast("ShowRealShop", MessengerMode.DONT_REQUIRE_LISTENER);
        HideWithoutSaving();
    }

    public void UseClick()
    {
        // Only this stores the choice. Viewing a skill through the buttons leaves the stored
        // active skill unchanged.
        SkillStaticData.SetActivSkill(activType);

        Hide();
    }

    public void DDClick()
    {
        Init(SkillType.DubleDame);
    }

    public void EnergyClick()
    {
        Init(SkillType.Energy);
    }

    public void StunClick()
    {
        Init(SkillType.Stun);
    }
}
