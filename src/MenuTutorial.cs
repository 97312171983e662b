/*
 * Drives the main-menu tutorial tooltips. Progress is saved in PlayerPrefs flags, so each hint
 * stops appearing once its step has been done, even across sessions. Messenger events set the
 * flags: an upgrade added to a prototype, an element removed from the inventory, a module
 * prototype used or added. Panel switches and closing a prototype first hide every open tooltip,
 * then show only the hints whose flags are still unset. Start subscribes seven listeners and
 * OnDestroy removes the same seven.
 */
using System;
using System.Collections;
using I2.Loc;
using UnityEngine;

public class MenuTutorial : MonoBehaviour
{
	public string FirstSceneName;

	public GameObject UpgradeToolTip;

	public GameObject BasisTooltip;

	public GameObject ElementTooltip;

	public GameObject ModuleTooltip;

	public GameObject LaboratoryToolTip;

	public GameObject PrototypePanelTooltip;

	private Action HidePrototypeTooltip;

	private Action HideUpgradeTooltip;

	private Action HideLaboratoryTooltip;

	private Action HideBasisTooltip;

	private Action HideElementTooltip;

	private Action HideModuleTooltip;

	private float minTime = 1f;

	/// <summary>
	/// Every flag is stored as an int, 1 for true and 0 for false, and an unset key reads as false.
	/// This one uses the key "FirstTimeInMenu".
	/// </summary>
	private bool HasBeenInPrototypePanel
	{
		get
		{
			return PlayerPrefs.GetInt("FirstTimeInMenu", 0) == 1;
		}
		set
		{
			PlayerPrefs.SetInt("FirstTimeInMenu", value ? 1 : 0);
		}
	}

	private bool ShowedBasis
	{
		get
		{
			return PlayerPrefs.GetInt("SHOWED_BASIS", 0) == 1;
		}
		set
		{
			PlayerPrefs.SetInt("SHOWED_BASIS", value ? 1 : 0);
		}
	}

	private bool ShowedElement
	{
		get
		{
			return PlayerPrefs.GetInt("SHOWED_ELEMENT", 0) == 1;
		}
		set
		{
			PlayerPrefs.SetInt("SHOWED_ELEMENT", value ? 1 : 0);
		}
	}

	private bool ShowedModule
	{
		get
		{
			return PlayerPrefs.GetInt("SHOWED_MODULE", 0) == 1;
		}
		set
		{
			PlayerPrefs.SetInt("SHOWED_MODULE", value ? 1 : 0);
		}
	}

	private bool ShowedUpgrade
	{
		get
		{
			return PlayerPrefs.GetInt("SHOWED_UPGRADE", 0) == 1;
		}
		set
		{
			PlayerPrefs.SetInt("SHOWED_UPGRADE", value ? 1 : 0);
		}
	}

	private bool HasModes
	{
		get
		{
			return PlayerPrefs.GetInt("HAS_MODES", 0) == 1;
		}
		set
		{
			PlayerPrefs.SetInt("HAS_MODES", value ? 1 : 0);
		}
	}

	private bool HasElement
	{
		get
		{
			return PlayerPrefs.GetInt("HAS_ELEMENT", 0) == 1;
		}
		set
		{
			PlayerPrefs.SetInt("HAS_ELEMENT", value ? 1 : 0);
		}
	}

	private void Awake()
	{
	}

	private void Start()
	{
		Messenger<PANEL_TYPE>.AddListener("switch_panel", OnPanelSwitch);
		Messenger<ModulePrototype>.AddListener("use_module_prototype", OnModuleAdd);
		Messenger<Element>.AddListener("remove_element_in_inventory", OnElementSelected);
		Messenger<WindowType, bool>.AddListener("window_open", OnWindowOpened);
		Messenger<ModulePrototype>.AddListener("add_module_prototype", OnAddPrototype);
		Messenger<Prototype, Upgrade>.AddListener("add_upgrade_to_prototype", OnUpgradeAdded);
		Messenger.AddListener("CLOSE_PROTOTYPE", OnPrototypeClosed);
	}

	private void OnUpgradeAdded(Prototype prototype, Upgrade upgrade)
	{
		ShowedUpgrade = true;
	}

	private void OnAddPrototype(ModulePrototype prototype)
	{
		// This runs only for the first module prototype ever added. After that, HasModes is saved
		// as true.
		if (!HasModes)
		{
			StartCoroutine(OnModuleBuy());
		}
	}

	private void OnPrototypeClosed()
	{
		HideAll();
		// The basis hint stays until all three steps are done: element, upgrade and module.
		if (!ShowedElement || !ShowedUpgrade || !ShowedModule)
		{
			HideBasisTooltip = TutorialPresenter.Link?.ShowTooltip(UIWidget.Pivot.Bottom, BasisTooltip, ScriptLocalization.Get("tooltip/tooltip_element_modes_and_ups"), 30, pause: true);
		}
	}

	private IEnumerator OnModuleBuy()
	{
		// The wait delays the confirm window until the end of the current frame. HasModes is only
		// saved after that wait.
		yield return new WaitForEndOfFrame();
		HasModes = true;
		// If the player confirms, the callback switches the menu to the prototype panel.
		Messenger<Action, string>.Broadcast("show_confirm_window", delegate
		{
			Messenger<PANEL_TYPE>.Broadcast("switch_panel", PANEL_TYPE.PROTOTYPE, MessengerMode.DONT_REQUIRE_LISTENER);
		}, ScriptLocalization.Get("tooltip/tooltip_set_module"), MessengerMode.DONT_REQUIRE_LISTENER);
	}

	private void OnWindowOpened(WindowType type, bool isOpened)
	{
	}

	public void PrototypeToolTips()
	{
	}

	private void OnElementSelected(Element element)
	{
		ShowedElement = true;
	}

	private void OnModuleAdd(ModulePrototype mod)
	{
		ShowedModule = true;
	}

	/// <summary>
	/// Each hide action may be null, either because it was never set or because
	/// TutorialPresenter.Link was null, so every call uses ?.Invoke.
	/// </summary>
	private void HideAll()
	{
		HidePrototypeTooltip?.Invoke();
		HideUpgradeTooltip?.Invoke();
		HideLaboratoryTooltip?.Invoke();
		HideBasisTooltip?.Invoke();
		HideElementTooltip?.Invoke();
		HideModuleTooltip?.Invoke();
	}

	private void OnPanelSwitch(PANEL_TYPE type)
	{
		// Tooltips from the previous panel are cleared first, so only the new panel's hints stay
		// on screen.
		HideAll();
		switch (type)
		{
		case PANEL_TYPE.MISSION:
			break;
		case PANEL_TYPE.PROTOTYPE:
			// The prototype panel visit is recorded only while a tutorial step is still pending.
			if (!ShowedElement || !ShowedUpgrade || !ShowedModule)
			{
				HideBasisTooltip = TutorialPresenter.Link?.ShowTooltip(UIWidget.Pivot.Bottom, BasisTooltip, ScriptLocalization.Get("tooltip/tooltip_element_modes_and_ups"), 30, pause: true);
				HasBeenInPrototypePanel = true;
			}
			break;
		case PANEL_TYPE.UPGRADE:
		{
			if (!ShowedElement)
			{
				// When inventoryElements is null, the lifted comparison gives false, so no element
				// hint is shown.
				if (InventoryHolder.Link.inventoryElements?.Count > 0)
				{
					HideElementTooltip = TutorialPresenter.Link?.ShowTooltip(UIWidget.Pivot.Bottom, ElementTooltip, ScriptLocalization.Get("tooltip/tooltip_upgrade_basis"), 30, pause: true);
				}
			}
			if (!ShowedUpgrade)
			{
				HideUpgradeTooltip = TutorialPresenter.Link?.ShowTooltip(UIWidget.Pivot.Bottom, UpgradeToolTip, ScriptLocalization.Get("tooltip/tooltip_upgrade_one_basis"), 30, pause: true);
			}
			if (!ShowedModule)
			{
				// The module hint's text depends on whether the player already owns a module.
				if (HasModes)
				{
					HideModuleTooltip = TutorialPresenter.Link?.ShowTooltip(UIWidget.Pivot.Bottom, ModuleTooltip, ScriptLocalization.Get("tooltip/tooltip_module"), 30, pause: true);
				}
				else
				{
					HideModuleTooltip = TutorialPresenter.Link?.ShowTooltip(UIWidget.Pivot.Bottom, ModuleTooltip, ScriptLocalization.Get("tooltip/tooltip_new_module_if_take_it"), 30, pause: true);
				}
			}
			break;
		}
		default:
			HideAll();
			break;
		}
	}

	/// <summary>
	/// Each listener must be removed with the same event name and signature it was added with.
	/// </summary>
	private void OnDestroy()
	{
		Messenger<PANEL_TYPE>.RemoveListener("switch_panel", OnPanelSwitch);
		Messenger<ModulePrototype>.RemoveListener("use_module_prototype", OnModuleAdd);
		Messenger<Element>.RemoveListener("remove_element_in_inventory", OnElementSelected);
		Messenger<WindowType, bool>.RemoveListener("window_open", OnWindowOpened);
		Messenger<ModulePrototype>.RemoveListener("add_module_prototype", OnAddPrototype);
		Messenger<Prototype, Upgrade>.RemoveListener("add_upgrade_to_prototype", OnUpgradeAdded);
		Messenger.RemoveListener("CLOSE_PROTOTYPE", OnPrototypeClosed);
	}
}
