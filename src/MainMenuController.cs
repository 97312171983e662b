/*
 * Switches between the main menu panels on switch_panel and keeps the current panel and window
 * type in static fields for other code. At Start it hides the loading view, then runs the gift
 * panel when the mission count differs from the recorded gift level or an update is pending, and
 * otherwise opens the mission panel. ShowNewPanel hides the panels that must not overlap the
 * requested one, keeps a stack of visited panel types for LAST_ACTIV_WINDOW, and shows the
 * matching panel.
 */
using UnityEngine;
using UnityEngine.Playables;
using System.Collections.Generic;

public class MainMenuController : MonoBehaviour
{
	public static PANEL_TYPE CurrentPanel;
	public static WindowType CurrentWindow;

	#region Serialized fields

	[SerializeField]
	private GiftByLevelView gifts;
	[SerializeField]
	private PanelView prototypePanel;
	[SerializeField]
	private PanelView missionPanel;
	[SerializeField]
	private PanelView moduleShop;
	[SerializeField]
	private PanelView realShop;

	#endregion

	#region Private fields

	private PanelView activPanel;
	private List<PANEL_TYPE> lastActivPanel = new List<PANEL_TYPE> ();
	private PanelView previousPanel;
        
	[SerializeField]
	private int testLevel = 10;

	#endregion

	void Awake()
	{
		Messenger<PANEL_TYPE>.AddListener ("switch_panel", ShowNewPanel);
		Messenger.AddListener ("ShowRealShop", ShowRealShop);
		Messenger<WindowType, bool>.AddListener ("window_open", OnWindowOpened);
	}

	private void OnWindowOpened(WindowType type, bool isOpened)
	{
		if (!isOpened) 
		{
			CurrentWindow = WindowType.NONE;
		} 
		else 
		{
			CurrentWindow = type;
		}
	}

	private void OnDestroy()
	{
		Messenger<PANEL_TYPE>.RemoveListener ("switch_panel", ShowNewPanel);
		Messenger.RemoveListener ("ShowRealShop", ShowRealShop);
		Messenger<WindowType, bool>.RemoveListener ("window_open", OnWindowOpened);
	}

	// "Visit the shop?" answered OK: the real-money shop opens as switch_panel REAL_SHOP does.
	private void ShowRealShop()
	{
		ShowNewPanel (PANEL_TYPE.REAL_SHOP);
	}

	void Start ()
	{
        Messenger.Broadcast("hide_loading_view", MessengerMode.DONT_REQUIRE_LISTENER);
        // Both gift branches call Init with the recorded level and the current mission count;
        // checkUpdate runs before Init, which overwrites the stored version.
        if (InventoryHolder.Link.HaseGifts (MissionManager.Link.GetCountMissionComplite ())) 
		{
			gifts.Init (InventoryHolder.Link.GetLastOpenedLevel, MissionManager.Link.GetCountMissionComplite());
			gifts.Show ();
		} 
		else if (gifts.checkUpdate()) 
		{
			gifts.Init (InventoryHolder.Link.GetLastOpenedLevel, MissionManager.Link.GetCountMissionComplite());
			gifts.Show ();
		}
		else 
		{
			ShowNewPanel (PANEL_TYPE.MISSION);
		}
        Messenger<string, bool, float>.Broadcast("Play_music", "ph1_USSR1", true, 0.1f, MessengerMode.DONT_REQUIRE_LISTENER);

        Messenger.Broadcast ("call_start_data", MessengerMode.DONT_REQUIRE_LISTENER);
        // The save exists now, so later starts load it instead of starting clean.
        PlayerPrefs.SetInt ("clear_start", 0);
	}

	/// <summary>
	/// LAST_ACTIV_WINDOW pops the current entry and reuses the one beneath it. Example:
	/// [MODULE_SHOP, REAL_SHOP] goes back to MODULE_SHOP; with one or no entry left, type stays
	/// LAST_ACTIV_WINDOW and the default case shows the mission panel.
	/// </summary>
	private void ShowNewPanel(PANEL_TYPE type)
	{
		if (type == PANEL_TYPE.LAST_ACTIV_WINDOW) 
		{
			if (lastActivPanel.Count > 0)
			{
				lastActivPanel.RemoveAt (lastActivPanel.Count - 1);
			}
			type =lastActivPanel.Count > 0 ? lastActivPanel [lastActivPanel.Count - 1] : type;
		}
		switch (type) 
		{
		case PANEL_TYPE.MISSION:
			prototypePanel.Hide ();
			realShop.Hide ();
			moduleShop.Hide();
			lastActivPanel.Clear ();
			break;
		case PANEL_TYPE.PROTOTYPE:
			missionPanel.Hide ();
			realShop.Hide ();
			moduleShop.Hide();
			lastActivPanel.Clear ();
			break;
		// REAL_SHOP hides nothing and keeps the stack, so it opens over the current panel.
		case PANEL_TYPE.REAL_SHOP:
			break;
		case PANEL_TYPE.MODULE_SHOP:
			realShop.Hide ();
			break;
		case PANEL_TYPE.UPGRADE:
			realShop.Hide();
			moduleShop.Hide();
			lastActivPanel.Clear();
			break;
		default:
			break;
		}

		if (previousPanel == null)
		{
			previousPanel = missionPanel;
		}

		CurrentPanel = type;
		// A type already in the stack is not pushed again.
		if (!lastActivPanel.Contains(CurrentPanel))
		{
			lastActivPanel.Add (CurrentPanel);
		}
		previousPanel = activPanel;
		switch (CurrentPanel)
		{
		case PANEL_TYPE.MISSION:
			activPanel = missionPanel;
			break;
		case PANEL_TYPE.PROTOTYPE:
			activPanel = prototypePanel;
			break;
		case PANEL_TYPE.REAL_SHOP:
			activPanel = realShop;
			break;
		case PANEL_TYPE.MODULE_SHOP:
			activPanel = moduleShop;
			break;
		default:
			activPanel = missionPanel;
			break;
		}
		activPanel.Show ();
	}
}
