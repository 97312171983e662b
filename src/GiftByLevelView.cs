/*
 * Shows a queue of post-level rewards and story dialogs, one screen at a time. Init reads the
 * stored update version and the old and new levels, and sets one-shot flags. It collects the
 * modules, elements and bases for each newly reached level, broadcasts them to the inventory and
 * records the level as handled. Show then calls CheckGifts, which hides every widget and shows the
 * next pending item in a fixed priority order; each HideClick advances the queue. When nothing is
 * left it switches to the mission panel and hides, or loads the first scene if level 0 was
 * flagged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Rewards granted together for one entry of giftsList; Init reads the entry at index level + 1 for
/// each newly reached level.
/// </summary>
[Serializable]
class GiftsWave
{
	public List<ModulePrototype> modules = new List<ModulePrototype> ();
	public List<global::Element> elements = new List<global::Element> ();
	public List<global::Basis> basis = new List<global::Basis> ();
}

public class GiftByLevelView : PanelView
{
	public int indexDopPlot;

	public bool repeat = true;

	#region Public Serialized fields

	/// <summary>
	/// Extra plots indexed by the number passed with check_show_dop_plot; a null slot or an index
	/// past the end shows nothing.
	/// </summary>
	[SerializeField]
	private List<PlotItem> dopPlotByLevel = new List<PlotItem> ();

	/// <summary>
	/// Read with a one-step offset: reaching level i grants giftsList[i + 1], so entry 0 is read
	/// only by GetLevelActivationModule.
	/// </summary>
	[SerializeField]
	private List<GiftsWave> giftsList = new List<GiftsWave> ();
	/// <summary>
	/// Story dialog for reaching a level, indexed directly by newLevel, without the offset used for
	/// giftsList.
	/// </summary>
	[SerializeField]
	private List<PlotItem> plotByLevel = new List<PlotItem>();

	#endregion
	#region Private Serialized fields
	/// <summary>
	/// Compared with the version stored under updateVersionKey; a stored value other than the
	/// default "1" that differs from this one counts as an update and grants GetCrystal crystals
	/// once.
	/// </summary>
	[SerializeField]
	private string updateVersionFild = "1";
	[SerializeField]
	private int GetCrystal = 30;

	[SerializeField]
	private GameObject plotObject;
	[SerializeField]
	private GameObject giftObject;
	[SerializeField]
	private GameObject startMessageDialog;
	[SerializeField]
	private GameObject updateMessage;
	[SerializeField]
	private GameObject helpObject;
	[SerializeField]
	private GameObject DarckBg;
	[SerializeField]
	private UITexture rightTexture;
	[SerializeField]
	private UITexture leftTexture;
	[SerializeField]
	private UILabel messageLabel;
	[SerializeField]
	private UILabel titleMessage;
	[SerializeField]
	private UILabel giftTypeOpenLabel;
	[SerializeField]
	private UILabel giftTypeTakeLabel;
	[SerializeField]
	private UISprite moduleSprite;
	[SerializeField]
	private UISprite crystalSprite;
	/// <summary>
	/// Set from GetCrystal when the update message is shown; the next CheckGifts shows it as a
	/// crystal reward and resets it to zero.
	/// </summary>
	private int addCrystal;

	[SerializeField]
	private GameObject elementObject;
	[SerializeField]
	private UISprite basisSprite;
	[SerializeField]
	private UILabel giftDescription;
	[SerializeField]
	private List<UISprite> elementsSprite = new List<UISprite>();

	#endregion
	public string FirstSceneName;
	/// <summary>
	/// Scratch depths recomputed by each SetPlot from the two character textures.
	/// </summary>
	private int max;
	private int min;
	/// <summary>
	/// Set by Init when newLevel is 0; from then on Hide loads FirstSceneName instead of
	/// deactivating the panel.
	/// </summary>
	private bool startFirstLevel;
	/// <summary>
	/// One-shot flags set by Init, each cleared by CheckGifts when its screen is shown.
	/// </summary>
	private bool showStartMessage;
	private bool showhelpMessage;
	private bool showUpdateMessage;

	private readonly string updateVersionKey = "updateVersion";

	private List<ModulePrototype> listModules = new List<ModulePrototype>();
	private List<Element> listElements = new List<Element>();
	private List<Basis> listBasis = new List<Basis>();
	private List<PlotDataItem> plotResultList = new List<PlotDataItem>();

	/// <summary>
	/// Resets every reward widget so each CheckGifts call starts from a blank panel; the dark
	/// background is switched back on here and off only for the help screen.
	/// </summary>
	private void HideAll()
	{
		updateMessage.SetActive (false);
		startMessageDialog.SetActive (false);
		giftTypeOpenLabel.gameObject.SetActive (false);
		giftTypeTakeLabel.gameObject.SetActive (false);
		moduleSprite.gameObject.SetActive (false);
		crystalSprite.gameObject.SetActive (false);
		elementObject.SetActive (false);
		basisSprite.gameObject.SetActive (false);
		plotObject.SetActive (false);
		giftObject.SetActive (false);
		helpObject.SetActive (false);
		DarckBg.SetActive (true);

	}

	/// <summary>
	/// Subscribes before hiding so an extra plot can reactivate the inactive panel; Hide runs here
	/// with startFirstLevel still false, so it only deactivates.
	/// </summary>
	private void Awake()
	{
		Messenger<bool,int>.AddListener ("check_show_dop_plot", CheckDopPlot);
		Hide ();
	}

	/// <summary>
	/// Returns the first giftsList index whose modules include one with the same SpriteName; a
	/// module found in no wave yields 0, the same as one found in entry 0.
	/// </summary>
	public int GetLevelActivationModule(ModulePrototype mod)
	{
		for (int i = 0; i < giftsList.Count; i++) 
		{
			foreach (ModulePrototype module in giftsList[i].modules) 
			{
				if (module.SpriteName == mod.SpriteName) 
				{
				    return i;
				}
			}
		}
		return 0;
	}

	/// <summary>
	/// Extra wait after the scene reaches 0.9 load progress, before activation is allowed.
	/// </summary>
	private float minTime = 1f;

	private void OnDestroy()
	{
		Messenger<bool,int>.RemoveListener ("check_show_dop_plot", CheckDopPlot);
	}

	/// <summary>
	/// Queues the extra plot when repeat is set or the dop_plot&lt;index&gt; PlayerPrefs flag is
	/// not 1; the reward queues are cleared first, so only the plot lines and any one-shot screen
	/// or crystal reward still pending appear.
	/// </summary>
	private void CheckDopPlot(bool repeat, int index)
	{
		bool hasPlot = PlayerPrefs.GetInt ("dop_plot" + index, 0) == 1;

		if (repeat || !hasPlot) 
		{
			if (dopPlotByLevel.Count > index && dopPlotByLevel [index] != null) 
			{
				listModules.Clear();
				listElements.Clear();
				listBasis.Clear();
				plotResultList.Clear();

				plotResultList = new List<PlotDataItem> (dopPlotByLevel [index].GetData ());
				Show ();
				// The seen flag is written only after the plot is queued, so an empty slot stays
				// unseen.
				PlayerPrefs.SetInt ("dop_plot" + index, 1);
				PlayerPrefs.Save ();
			}
		}
	}
	/// <summary>
	/// Called from Awake and at the end of CheckGifts; with startFirstLevel set, the panel stays
	/// active, the first mission is set, a game is counted and FirstSceneName starts loading.
	/// </summary>
	public override void Hide()
	{
		HideAll ();
		if (!startFirstLevel) 
		{
			this.gameObject.SetActive (false);
		}
		else
		{
			MissionManager.Link.SetFirstMission ();
			StatisticsManager.Link.GAMES_PLAYED++;
			StartCoroutine (LoadLevelWithProgress(FirstSceneName));
		}
	}

	public override void Show()
	{
		this.gameObject.SetActive (true);
		CheckGifts ();
	}

	/// <summary>
	/// Same test Init uses for showUpdateMessage; it must be called before Init, which overwrites
	/// the stored version so this would then return false.
	/// </summary>
	public bool checkUpdate()
	{
		string updateVersion = PlayerPrefs.GetString (updateVersionKey, "1");
		return updateVersion != "1" && updateVersion != updateVersionFild;
	}

	/// <summary>
	/// Rebuilds the reward queues for a move from oldLevel to newLevel. Example: oldLevel 2 and
	/// newLevel 4 walk i = 3 and 4 and add giftsList[4] and giftsList[5] where they exist; oldLevel
	/// -1 starts at i = 0 and adds giftsList[1].
	/// </summary>
	public void Init(int oldLevel, int newLevel)
	{
		listModules.Clear();
		listElements.Clear();
		listBasis.Clear();
		plotResultList.Clear();
		string updateVersion = PlayerPrefs.GetString (updateVersionKey, "1");
		if (updateVersion != "1" && updateVersion != updateVersionFild) 
		{
			showUpdateMessage = true;
		}

		// Storing the current version makes the update message fire only on the first run after
		// the version changes.
		if (updateVersion != updateVersionFild) 
		{
			PlayerPrefs.SetString (updateVersionKey, updateVersionFild);
			PlayerPrefs.Save ();
		}

		// With newLevel 0 the start message is queued and the final Hide loads FirstSceneName.
		if (newLevel == 0) 
		{
			startFirstLevel = true;
			showStartMessage = true;
		}

		// The help screen is queued only on the step up to level 1.
		if (newLevel == 1 && newLevel > oldLevel) 
		{
			showhelpMessage = true;
		}

		if (newLevel > oldLevel && plotByLevel.Count > newLevel && plotByLevel [newLevel] != null) 
		{
			plotResultList = new List<PlotDataItem> (plotByLevel [newLevel].GetData ());
		}

		if (giftsList.Count > oldLevel && giftsList.Count > newLevel && oldLevel < newLevel) 
		{
			for (int i = oldLevel+1; i <= newLevel; i++) 
			{
				if (giftsList.Count > (i+1)) 
				{
					listModules.AddRange (giftsList [i+1].modules);
					listElements.AddRange (giftsList [i+1].elements);
					listBasis.AddRange (giftsList [i+1].basis);
				}
			}
		}

		// After an update, modules from waves 1 through newLevel + 1 that the inventory has not
		// recorded as opened are also queued, skipping ones already in the list.
		if (showUpdateMessage) 
		{
			for (int i = 0; i <= newLevel; i++) 
			{
				if (giftsList.Count > (i+1)) 
					{
					foreach (ModulePrototype module in giftsList [i+1].modules) 
					{
						if (!listModules.Contains (module) && !InventoryHolder.Link.CheckModuleInShop(module.SpriteName))
							listModules.Add (module);
					}
				}
			}
		}
       
		// Rewards reach the inventory here, before any of them is displayed; CheckGifts only shows
		// them.
		foreach (ModulePrototype module in listModules) 
		{
			Messenger<string>.Broadcast ("open_module",module.SpriteName, MessengerMode.DONT_REQUIRE_LISTENER);
		}

		foreach (Basis basis in listBasis) 
		{
			Debug.LogError (basis.name);
			Messenger<Basis>.Broadcast ("open_basis", basis, MessengerMode.DONT_REQUIRE_LISTENER);
		}

		foreach (Element element in listElements) 
		{
			Messenger<Element>.Broadcast ("add_element_to_inventory", element, MessengerMode.DONT_REQUIRE_LISTENER);
		}

		// Recording newLevel makes HaseGifts false on the next start unless the mission count
		// changes.
		InventoryHolder.Link.SaveLevelGiftGotten (newLevel);
		StatisticsManager.Link.LEVELS_COMPLETED = newLevel;

	}

	private void SetModule(ModulePrototype prototype)
	{
		giftObject.SetActive (true);
		giftTypeOpenLabel.gameObject.SetActive (true);
        // The title comes from localization keys built from the sprite name; [33FFB7]…[-] is NGUI
        // colour markup.
        giftDescription.text = ScriptLocalization.Get("module") + " [33FFB7]" + ScriptLocalization.Get("modules/module_title_" + prototype.SpriteName) + "[-]";
		moduleSprite.gameObject.SetActive (true);
		moduleSprite.spriteName = prototype.SpriteName;
	}

	/// <summary>
	/// Displays addCrystal; CheckGifts zeroes it right after, so it is shown once.
	/// </summary>
	private void SetCrystal()
	{
		giftObject.SetActive (true);
		giftTypeTakeLabel.gameObject.SetActive (true);
		giftDescription.text = "+" + addCrystal;
		crystalSprite.gameObject.SetActive (true);
	}

	private void SetBasis(Basis basis)
	{
		giftObject.SetActive (true);
		giftTypeTakeLabel.gameObject.SetActive (true);
        giftDescription.text = ScriptLocalization.Get("basis") + " [33FFB7]" + MyAssetStaticManager.GetTitleBasis (basis) + "[-]";
		basisSprite.gameObject.SetActive (true);
		basisSprite.spriteName = MyAssetStaticManager.GetSpriteNameByBasis (basis);

	}

	/// <summary>
	/// Tints every element sprite with the colour for the element's type.
	/// </summary>
	private void SetElement(Element element)
	{
		giftObject.SetActive (true);
		giftTypeTakeLabel.gameObject.SetActive (true);
        giftDescription.text = ScriptLocalization.Get("element") + " [33FFB7]" + ScriptLocalization.Get("element/element_title_" + element.name) +"[-]";
		elementObject.SetActive (true);
		foreach (UISprite sprite in elementsSprite) 
		{
			sprite.color = MyAssetStaticManager.GetEmmisionTowerColor(element.EType);
		}
	}

	/// <summary>
	/// Shows at most one screen per call, in this order: start message, update message, crystal
	/// reward, plot lines, modules, elements, bases, help. Each branch uses up its item and
	/// returns. Example: after an update, the first call shows the update message and sets
	/// addCrystal, and the next shows the +crystal screen.
	/// </summary>
	private void CheckGifts()
	{
		HideAll ();
		
	    if (showStartMessage) 
		{
			startMessageDialog.SetActive (true);
			showStartMessage = false;
			return;
		}

		if (showUpdateMessage) 
		{
			updateMessage.SetActive (true);
			showUpdateMessage = false;
			addCrystal = GetCrystal;
			// Crystals are granted when the message appears, not when its reward screen is closed.
			Messenger<int,ResourceOrigin>.Broadcast("add_crystal_event", addCrystal, ResourceOrigin.Earned, MessengerMode.DONT_REQUIRE_LISTENER);
			return;
		}

		if (addCrystal != 0) 
		{
			SetCrystal ();
			addCrystal = 0;
			return;
		}

		if (plotResultList.Count > 0) 
		{
			SetPlot (plotResultList [0]);
			plotResultList.Remove(plotResultList[0]);
			return;
		}

		if (listModules.Count > 0) 
		{
			SetModule (listModules [0]);
			listModules.Remove(listModules[0]);
			return;
		}

		if (listElements.Count > 0) 
		{
			SetElement (listElements [0]);
			listElements.Remove(listElements[0]);
			return;
		}

		// Null entries are removed without calling SetBasis.
		if (listBasis.Count > 0) 
		{
			if (listBasis [0] != null) 
			{
				SetBasis (listBasis [0]);
			}
			listBasis.RemoveAt (0);
			return;
		}

		// Help comes last and is the only screen shown with the dark background off.
		if (showhelpMessage) 
		{
			helpObject.SetActive (true);
			showhelpMessage = false;
			DarckBg.SetActive (false);
			return;
		}

		Messenger<PANEL_TYPE>.Broadcast ("switch_panel", PANEL_TYPE.MISSION, MessengerMode.DONT_REQUIRE_LISTENER);

		Hide ();
	}

	/// <summary>
	/// The speaker's texture gets the higher of the two current depths so it draws in front, and
	/// the other gets the lower. Example: depths 5 and 3 with a left speaker give left 5, right 3.
	/// A texture is replaced only when the item supplies one, and a side without a character is
	/// hidden.
	/// </summary>
	private void SetPlot(PlotDataItem data)
	{

		max = Mathf.Max(rightTexture.depth, leftTexture.depth);
		min = Mathf.Min(rightTexture.depth, leftTexture.depth);

		plotObject.SetActive (true);
		try 
		{
			if (data != null && data.rightCharacter != null) 
			{
				rightTexture.mainTexture = data.rightCharacter;
            }
        }
		catch(Exception exc)
		{
			Debug.LogError (exc.ToString());
		}

		try
		{
			if (data != null && data.leftCharacter != null) 
			{
				leftTexture.mainTexture = data.leftCharacter;
            }
		}

		catch(Exception exc)
		{
			Debug.LogError (exc.ToString());
		}
		leftTexture.gameObject.SetActive(data.leftCharacter != null);
		rightTexture.gameObject.SetActive(data.rightCharacter != null);
		leftTexture.depth = data.speakerPosition == CHARACTER_POSITION.LEFT ? max : min;
		rightTexture.depth = data.speakerPosition == CHARACTER_POSITION.RIGHT ? max : min;
        messageLabel.text = ScriptLocalization.Get("plots/" + data.speakerText);
        titleMessage.text = ScriptLocalization.Get("plots/" + data.speakerName);
	}

	/// <summary>
	/// Holds activation until progress reaches 0.9, where Unity pauses a load with
	/// allowSceneActivation false, then waits minTime and activates. timeScale is restored to 1
	/// because WaitForSeconds uses scaled time and would never finish at 0.
	/// </summary>
	private IEnumerator LoadLevelWithProgress(string FirstSceneName)
	{
		Messenger.Broadcast ("show_loading_view",MessengerMode.DONT_REQUIRE_LISTENER);

		AsyncOperation async = SceneManager.LoadSceneAsync(FirstSceneName);
		async.allowSceneActivation = false;

		if (Time.timeScale == 0)
		{
			Time.timeScale = 1;
		}

		while (async.progress < 0.9f)
		{
			yield return new WaitForSeconds(0.1f);
		}

		yield return new WaitForSeconds(minTime);
		async.allowSceneActivation = true;
	}

	/// <summary>
	/// Advances to the next queued screen; the panel closes only once the queue is empty.
	/// </summary>
	public void HideClick()
	{
		CheckGifts ();
	}

	/// <summary>
	/// The setters copy the given list, so later changes by the caller do not alter the queue; the
	/// next Init clears them.
	/// </summary>
	public void SetModuleList(List<ModulePrototype> list)
	{
		listModules = new List<ModulePrototype> (list);
	}
	public void SetElementList(List<Element> list)
	{
		listElements = new List<Element> (list);
	}
	public void SetBasisList(List<Basis> list)
	{
		listBasis = new List<Basis> (list);
	}
}
