/*
 * Displays one module slot of a prototype and remembers which prototype and slot it belongs to, so
 * swapping its module can announce both indexes. Selection and the positive or negative compound
 * state each restyle the border. Clicks are forwarded through moduleItemClick.
 */
using System;
using UnityEngine;

public class ModuleItemView : MonoBehaviour
{
    [SerializeField] private UISprite modeSprite;
    [SerializeField] private UISprite borderSprite;
    [SerializeField] private ParticleSystemRenderer ps;
    [SerializeField] private Material positiveMaterial;
    [SerializeField] private Material negativeMaterial;

    public Action<ModuleItemView> moduleItemClick;
    public ModulePrototype module;
    private bool _isSelect;
    private int index;

    private int moduleIndex = -1;

    private void SetSprite(string spriteName)
    {
        modeSprite.spriteName = spriteName;
    }

    /// <summary>
    /// The particle effect is switched off so that a compound highlight from an earlier module does
    /// not stay visible; a null module shows the "mod_empty" icon.
    /// </summary>
    public void InitModule(ModulePrototype module, int moduleIndex, int prototypeIndex)
    {
        if (ps != null)
        {
            ps.gameObject.SetActive(false);
        }
        this.moduleIndex = moduleIndex;
        index = prototypeIndex;
        this.module = module;
        SetSprite(this.module == null ? "mod_empty" : module.SpriteName);
    }

    public void SetNewModule(ModulePrototype module)
    {
        // The stored slot and prototype indexes are reused, so only the module changes.
        InitModule(module, moduleIndex, index);

        Messenger<ModulePrototype>.Broadcast("use_module_prototype", module);
        // The arguments go out as prototype index, then slot index, then the new module, which may
        // be null.
        Messenger<int, int, ModulePrototype>.Broadcast("module_in_prototype_updated", index, moduleIndex, module);
    }
    public bool Select
    {
        get
        {
            return _isSelect;
        }
        set
        {
            _isSelect = value;
            borderSprite.spriteName = _isSelect ? "stw_active_mod_frame" : "stw_empty_mod_frame";
        }
    }

    public void SetCompound(bool positive)
    {
        // A selected slot keeps its selection frame and gets no compound effect.
        if(Select) return;

        ps.gameObject.SetActive(false);
        ps.material = positive ? positiveMaterial : negativeMaterial;
        ps.gameObject.SetActive(true);

        borderSprite.spriteName = positive ? "positive_mod_frame" : "negative_mod_frame";
  
    }

    public void OnClick()
    {
        if (moduleItemClick != null)
        {
            moduleItemClick(this);
        }
    }
}
