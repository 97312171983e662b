/*
 * Shows one inventory module as a clickable icon with its level and reports clicks through
 * ModulePrototypeClick; a null module turns the cell into an empty "mod_out" slot.
 */
using System;
using UnityEngine;

public class ModuleInventoryItem : MonoBehaviour
{
    [SerializeField] private UISprite sprite;
    [SerializeField] private UILabel levelLabel;
    [SerializeField] private UISprite borderSprite;

    public Action<ModulePrototype> ModulePrototypeClick;

    private ModulePrototype module;

    public void Init(ModulePrototype module, bool select = false)
    {
        this.module = module;

        borderSprite.spriteName = select ? "stw_active_mod_frame" : "stw_empty_mod_frame"; 


        if (module != null)
        {
            if (levelLabel != null)
            {
                // Concatenating string.Empty turns the level number into text.
                levelLabel.text = module.level + string.Empty;
            }
            if (sprite != null)
            {
                sprite.spriteName = module.SpriteName;
            }
        }
        else
        {
            levelLabel.text = string.Empty;
            borderSprite.spriteName = "mod_out";
            sprite.spriteName = "mod_out";
        }
    }

    private void OnClick()
    {
        // The stored module is passed even when it is null, so listeners receive null from the
        // empty slot.
        if (ModulePrototypeClick != null)
        {
            ModulePrototypeClick(module);
        }
    }

}
