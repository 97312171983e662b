/*
 * Element picker shown by the configuration panel. InitData redraws it for the equipped element
 * and the four inventory counts: frames, count labels, damage percentages and the title. Show and
 * Hide toggle the panel and broadcast "window_open" for the ELEMENT window.
 */
using System.Collections.Generic;
using UnityEngine;

public class SelectElementView : PanelView
{
    [SerializeField]
    private UILabel fireLabelCount;

    [SerializeField]
    private UILabel airLabelCount;

    [SerializeField]
    private UILabel waterLabelCount;

    [SerializeField]
    private UILabel earthLabel;

    [SerializeField]
    private UILabel noneLabel;

    [SerializeField]
    private UILabel titleLabel;

    [SerializeField]
    private List<UILabel> valueList = new List<UILabel>();

    [SerializeField]
    private List<UISprite> borderSpriteList = new List<UISprite>();

    /// <summary>
    /// Starts by showing every count label and setting every frame inactive. Out-of-stock elements
    /// then get the no-select frame at air 1, fire 2, water 3 and earth 4, so at least five frames
    /// are needed.
    /// </summary>
    public void InitData(Element element, int fireElementCount, int airElementCount, int waterElementCount, int earthElementCount)
    {       
        noneLabel.gameObject.SetActive(true);
        fireLabelCount.gameObject.SetActive(true);
        airLabelCount.gameObject.SetActive(true);
        waterLabelCount.gameObject.SetActive(true);
        earthLabel.gameObject.SetActive(true);
        foreach (var item in borderSpriteList)
        {
            item.spriteName = "tuw_element_inactive_frame";
        }
        if (fireElementCount <= 0)
        {
            borderSpriteList[2].spriteName = "tuw_element_noselect_frame";
        }
        if (airElementCount <= 0)
        {
            borderSpriteList[1].spriteName = "tuw_element_noselect_frame";
        }
        if (waterElementCount <= 0)
        {
            borderSpriteList[3].spriteName = "tuw_element_noselect_frame";
        }
        if (earthElementCount <= 0)
        {
            borderSpriteList[4].spriteName = "tuw_element_noselect_frame";
        }
        // Damage factors become percentages, with 0.5 shown as "50%"; values beyond valueList are
        // skipped.
        for (var i = 0; i < element.DamageK.Length; i++)
        {
            if (valueList.Count > i)
            {
                valueList[i].text = (element.DamageK[i] * 100) + "%";
            }
        }

        // The equipped element's frame is chosen by its numeric type and set after the stock
        // marks, so it overrides them, and its count label is hidden.
        if (borderSpriteList.Count > (int)element.EType)
        {
            borderSpriteList[(int)element.EType].spriteName = "tuw_element_active_frame";
            switch (element.EType)
            {
                case ElementType.None:
                    noneLabel.gameObject.SetActive(false);
                    break;
                case ElementType.Fire:
                    fireLabelCount.gameObject.SetActive(false);
                    break;
                case ElementType.Air:
                    airLabelCount.gameObject.SetActive(false);
                    break;
                case ElementType.Water:
                    waterLabelCount.gameObject.SetActive(false);
                    break;
                case ElementType.Earth:
                    earthLabel.gameObject.SetActive(false);
                    break;
            }
        }
        if (element != null)
        {
            titleLabel.text = I2.Loc.ScriptLocalization.Get("element/element_title_" + element.EType.ToString());
        }
        // Counts read like "3x" and turn grey at zero or below.
        fireLabelCount.text = fireElementCount + "x";
        fireLabelCount.color = fireElementCount > 0 ? Color.white : Color.gray;
        airLabelCount.text = airElementCount + "x";
        airLabelCount.color =  airElementCount > 0 ? Color.white : Color.gray;
        waterLabelCount.text = waterElementCount + "x";
        waterLabelCount.color = waterElementCount > 0 ? Color.white : Color.gray;
        earthLabel.text = earthElementCount + "x";
        earthLabel.color = earthElementCount > 0 ? Color.white : Color.gray;
    }

    public override void Show()
    {
        gameObject.SetActive(true);
        Debug.LogWarning("showing element window");
        Messenger<WindowType, bool>.Broadcast("window_open", WindowType.ELEMENT, true, MessengerMode.DONT_REQUIRE_LISTENER);
    }
    public override void Hide()
    {
        gameObject.SetActive(false);
        Messenger<WindowType, bool>.Broadcast("window_open", WindowType.ELEMENT, false, MessengerMode.DONT_REQUIRE_LISTENER);
    }
}
