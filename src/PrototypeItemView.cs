/*
 * Shows one prototype tile: its base sprite, title, element glow sprites and module slots. Init
 * fills all of them, and PrototypeScene calls it both when the list opens and when one prototype
 * is saved. A click plays a sound and broadcasts "select_prototype" with the prototype and this
 * tile's index, which opens the configuration panel for it.
 */
using System.Collections.Generic;
using UnityEngine;

public class PrototypeItemView : MonoBehaviour
{
    [SerializeField]
    private UISprite baseSprite;

    [SerializeField]
    private Prototype prototype;

    [SerializeField]
    private UILabel titleLabel;

    [SerializeField]
    private List<UISprite> elementSprites = new List<UISprite>();
    private PrototypeScene prototypeScene;
    /// <summary>
    /// Position of this tile in the scene's list, passed to the module views and sent with the
    /// selection.
    /// </summary>
    private int index;
    [SerializeField]
    private List<ModuleItemView> modolesView = new List<ModuleItemView>();

    public ElementType ElementType
    {
        get
        {
            // None both for an empty tile and for a prototype with no element.
            return this.prototype == null || this.prototype.MyElement == null ? ElementType.None : this.prototype.MyElement.EType;
        }
    }

    public bool IsBlock
    {
        get
        {            
            // True for a tile with no prototype or no basis; UpdateElement hides the glow sprites
            // then.
            return this.prototype == null || this.prototype.MyBasis == null;
        }
    }

    public void Init(PrototypeScene scene, int index, Prototype prototype = null)
    {
        this.prototypeScene = scene;
        this.index = index;
        // A null argument leaves the tile empty, as its slot is.
        this.prototype = prototype;
        baseSprite.spriteName = MyAssetStaticManager.GetSpriteName(prototype);
        titleLabel.text = string.Empty;
        UpdateElement();
        SetModules();
        titleLabel.text = MyAssetStaticManager.GetTitleBasis(prototype?.MyBasis);
    }

    public void DeSelectModules()
    {
        foreach (var item in modolesView)
        {
            item.Select = false;
        }
    }

    /// <summary>
    /// Needs a prototype; an empty tile has none to read.
    /// </summary>
    public Element GetElement()
    {
        return prototype.MyElement;
    }

    /// <summary>
    /// Glow sprites are hidden on a blocked tile, then the four sprite names are picked by element
    /// type. At least four sprites are needed, and an element value not listed keeps the current
    /// names.
    /// </summary>
    private void UpdateElement()
    {
        foreach (UISprite item in this.elementSprites)
        {
            item.gameObject.SetActive(!this.IsBlock);
        }
        switch (this.ElementType)
        {
            case ElementType.None:
                this.elementSprites[0].spriteName = "stw_left_up_glow_none";
                this.elementSprites[1].spriteName = "stw_under_tower_name_glow_none";
                this.elementSprites[2].spriteName = "stw_right_glow_none";
                this.elementSprites[3].spriteName = "stw_left_down_glow_none";
                break;
            case ElementType.Fire:
                this.elementSprites[0].spriteName = "stw_left_up_glow_fire";
                this.elementSprites[1].spriteName = "stw_under_tower_name_glow_fire";
                this.elementSprites[2].spriteName = "stw_right_glow_fire";
                this.elementSprites[3].spriteName = "stw_left_down_glow_fire";
                break;
            case ElementType.Water:
                this.elementSprites[0].spriteName = "stw_left_up_glow_water";
                this.elementSprites[1].spriteName = "stw_under_tower_name_glow_water";
                this.elementSprites[2].spriteName = "stw_right_glow_water";
                this.elementSprites[3].spriteName = "stw_left_down_glow_water";
                break;
            case ElementType.Air:
                this.elementSprites[0].spriteName = "stw_left_up_glow_air";
                this.elementSprites[1].spriteName = "stw_under_tower_name_glow_air";
                this.elementSprites[2].spriteName = "stw_right_glow_air";
                this.elementSprites[3].spriteName = "stw_left_down_glow_air";
                break;
            case ElementType.Earth:
                this.elementSprites[0].spriteName = "stw_left_up_glow_earth";
                this.elementSprites[1].spriteName = "stw_under_tower_name_glow_earth";
                this.elementSprites[2].spriteName = "stw_right_glow_earth";
                this.elementSprites[3].spriteName = "stw_left_down_glow_earth";
                break;

        }
    }

    /// <summary>
    /// View i shows MyModes[i], so MyModes must have at least as many entries as there are module
    /// views. Filled slots are marked selected and empty ones are not.
    /// </summary>
    private void SetModules()
    {
        int index = 0;
        foreach (var item in modolesView)
        {
            if (prototype != null && prototype.MyModes[index] != null)
            {
                item.InitModule(prototype.MyModes[index], index, this.index);
            }
            else
            {
                item.InitModule(null, index, this.index);
            }
            item.Select = (prototype != null && prototype.MyModes[index] != null);
            index++;
        }
    }

    /// <summary>
    /// An element click behaves the same as a click on the tile.
    /// </summary>
    public void OnElementClick()
    {
        OnClick();
    }

    private void OnClick()
    {
        Messenger<string, float>.Broadcast("Play_sound", "button", 0.2f, MessengerMode.DONT_REQUIRE_LISTENER);
        Messenger<WindowType, bool>.Broadcast("window_open", WindowType.UPGRADE, true, MessengerMode.DONT_REQUIRE_LISTENER);
        // Carries the tile index so the configuration panel can pass it on to its own module
        // views.
        Messenger<Prototype, int>.Broadcast("select_prototype", prototype, index, MessengerMode.DONT_REQUIRE_LISTENER);
    }
}
