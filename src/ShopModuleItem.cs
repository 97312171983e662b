/*
 * Module cell in the shop grid. Init sizes the border and shows the module's sprite, or a lock
 * sprite when the activation check fails. A click calls the ModuleClick callback with the module,
 * with a matching sound.
 */
using UnityEngine;

public class ShopModuleItem : MonoBehaviour
{
    [SerializeField]
    private UISprite mainSprite;

    [SerializeField]
    private UISprite borderSprite;

    public ModulePrototype modulePrototype;

    public System.Action<ModulePrototype> ModuleClick;

    public void Init(ModulePrototype  modulePrototype, float width, float height)
    {
        // The sizes are truncated to whole pixels, so 63.9 becomes 63.
        borderSprite.width = (int)width;
        borderSprite.height = (int)height;
        this.modulePrototype = modulePrototype;
        if (MyAssetStaticManager.CheckModuleActivation(modulePrototype))
        {
            mainSprite.spriteName = modulePrototype.SpriteName;
        }
        else
        {
            mainSprite.spriteName = "lock_module";
        }
    }

    public void Select(bool select)
    {
        if (select)
        {
            borderSprite.spriteName = "stw_active_mod_frame";
        }
        else
        {
            borderSprite.spriteName = "stw_empty_mod_frame";
        }
    }

    private void OnClick()
    {
        // Needs both a callback and a module; a locked module still reaches the callback.
        if (ModuleClick != null && modulePrototype != null)
        {
            Messenger<string, float>.Broadcast("Play_sound", "button", 0.2f, MessengerMode.DONT_REQUIRE_LISTENER);
            ModuleClick(modulePrototype);
        }
        else
        {
            Messenger<string, float>.Broadcast("Play_sound", "bubble_red_tap", 0.2f, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }
}
