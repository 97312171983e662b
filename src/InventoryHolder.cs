/*
 * Keeps the player's gold, crystals, module prototypes, elements and opened module names in one
 * object that lasts across scenes, mirrored to PlayerPrefs as XML. The first instance becomes Link
 * and subscribes to the add, spend, open and remove messages; later ones remove their component.
 * Each handler edits the in-memory state and then calls SaveData, which rebuilds the serializable
 * snapshot. LoadData runs only when clear_start is 0; otherwise the empty state is saved at once.
 * It also stores which level's gifts were last handed out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// XML snapshot; modules are stored as SpriteName_level strings and rebuilt through
/// ScriptableObjectDatabase on load.
/// </summary>
[Serializable]
public class InventorySerializableItem
{
	public int gold;
	public int crystals;
	public int Level;
	public List<string> inventoryModule = new List<string> ();
	public List<Element> inventoryElements = new List<Element>();
	public List<string> moduleOpenNames= new List<string> ();
}

public class InventoryHolder : MonoBehaviour 
{
	#region public fields

	public List<ModulePrototype> inventoryModule = new List<ModulePrototype> ();
	public List<global::Element> inventoryElements = new List<global::Element> ();

	#endregion

	#region serialized private fields

	[SerializeField]
	private int _gold;
	[SerializeField]
	private int _crystal;
	/// <summary>
	/// Keeps moduleOpenNames between saves; SaveData overwrites its other fields from the live
	/// fields each time.
	/// </summary>
	private InventorySerializableItem inventory;

	/// <summary>
	/// Singleton
	/// </summary>
	public static InventoryHolder Link;

	/// <summary>
	/// True when clear_start is unset or 1; MainMenuController sets it to 0 in its Start.
	/// </summary>
	private bool clearStart;

	private const string Prototype_key = "prototype_data";
	private const int MAX_COUN_PROTOTYPE = 9;
	private const string InventoryKey = "inventory_key";

	#endregion

	#region properties

	/// <summary>
	/// Each assignment, loading included, broadcasts gold_updated_event but does not save, so
	/// callers follow it with SaveData.
	/// </summary>
	public int Gold
	{
		get
		{
			return _gold;
		}

		set
		{
			_gold = value;
			Messenger<int>.Broadcast ("gold_updated_event", _gold, MessengerMode.DONT_REQUIRE_LISTENER);
		}
	}

	public int Crystals
	{
		get
		{
			return _crystal;
		}

		set
		{
			_crystal = value;
			Messenger<int>.Broadcast ("crystal_updated_event",_crystal, MessengerMode.DONT_REQUIRE_LISTENER);
		}
	}
	#endregion
	/// <summary>
	/// Destroy(this) removes only this component and leaves its GameObject.
	/// </summary>
	private void Awake()
	{
		if (Link == null)
		{
			clearStart = PlayerPrefs.GetInt ("clear_start", 1) == 1;
			Link = this;
			inventory = new InventorySerializableItem ();

			// inventory is created first because LoadData writes moduleOpenNames into it.
			if (!clearStart)
			{
				LoadData ();
			}
			// Persist between scenes
			DontDestroyOnLoad (this);
			Messenger<int, ResourceOrigin>.AddListener ("add_gold_event", AddGold);
			Messenger<int>.AddListener ("spend_gold_event", SpendGold);
			Messenger<int, ResourceOrigin>.AddListener ("add_crystal_event", AddCrystal);
			Messenger<int>.AddListener ("spend_crystal_event", SpendCrystal);
			Messenger.AddListener ("call_start_data", CallStartData);
			Messenger<ModulePrototype>.AddListener ("add_module_prototype", AddModulePrototype);
			Messenger<ModulePrototype>.AddListener ("use_module_prototype", UseModulePrototype);
			Messenger<Element>.AddListener ("add_element_to_inventory", AddElementToInventory);
			Messenger<Element>.AddListener ("remove_element_in_inventory", RemoveElementInInventory);
			Messenger<string>.AddListener ("open_module", OpenModule);
			// On a clean start the empty inventory is saved right away, replacing any earlier
			// save.
			if (clearStart) 
			{
				SaveData ();
			}

		}
		else
		{
			Destroy (this);
		}
	}

	/// <summary>
	/// Duplicates are ignored, and it saves only when the name is new.
	/// </summary>
	private void OpenModule(string spriteName)
	{
		if (!inventory.moduleOpenNames.Contains (spriteName)) 
		{
			inventory.moduleOpenNames.Add (spriteName);
			SaveData ();
		}
	}

	/// <summary>
	/// GiftByLevelView uses this to skip modules that have already been opened.
	/// </summary>
	public bool CheckModuleInShop(string spriteName)
	{
		return inventory.moduleOpenNames.Contains (spriteName);
	}

	private void AddModulePrototype(ModulePrototype module)
	{
		inventoryModule.Add (module);
		SaveData ();
	}

	public void SetEditorData(int gold, int crystal)
	{
		Gold = gold;
		Crystals = crystal;
		SaveData ();
	}

	/// <summary>
	/// Removes only the first prototype matching both SpriteName and level; breaking right after
	/// Remove stops the foreach over the changed list. It saves even when nothing matched.
	/// </summary>
	private void UseModulePrototype(ModulePrototype module)
	{
		foreach (ModulePrototype prot in inventoryModule) 
		{
			if (module != null && prot.SpriteName == module.SpriteName && prot.level == module.level) 
			{
				inventoryModule.Remove (prot);
				break;
			}
		}
		SaveData ();
	}

	private void CallStartData()
	{
		Messenger<int>.Broadcast ("gold_updated_event", Gold, MessengerMode.DONT_REQUIRE_LISTENER);
		Messenger<int>.Broadcast ("crystal_updated_event", Crystals, MessengerMode.DONT_REQUIRE_LISTENER);
	}

	private void OnDestroy()
	{
		Messenger.RemoveListener ("call_start_data", CallStartData);
		Messenger<int, ResourceOrigin>.RemoveListener ("add_gold_event", AddGold);
		Messenger<int>.RemoveListener ("spend_gold_event", SpendGold);
		Messenger<int, ResourceOrigin>.RemoveListener ("add_crystal_event", AddCrystal);
		Messenger<int>.RemoveListener ("spend_crystal_event", SpendCrystal);
		Messenger<ModulePrototype>.RemoveListener ("add_module_prototype", AddModulePrototype);
		Messenger<ModulePrototype>.RemoveListener ("use_module_prototype", UseModulePrototype);
		Messenger<Element>.RemoveListener ("add_element_to_inventory", AddElementToInventory);
		Messenger<Element>.RemoveListener ("remove_element_in_inventory", RemoveElementInInventory);
		Messenger<string>.RemoveListener ("open_module", OpenModule);
	}

	/// <summary>
	/// Null elements and ElementType.None are ignored.
	/// </summary>
	private void AddElementToInventory(Element element)
	{
		if (element != null && element.EType != ElementType.None) 
		{
			inventoryElements.Add (element);
			SaveData ();
		}
	}

	/// <summary>
	/// Matches by name and removes one entry.
	/// </summary>
	private void RemoveElementInInventory(Element element)
	{
		foreach (Element el in inventoryElements) 
		{
			if (el.name == element.name) 
			{
				inventoryElements.Remove (el);
				SaveData ();
				break;
			}
		}
	}

	public int GetElementCountByType(ElementType type)
	{
		int result=0;
		foreach (Element el in inventoryElements) 
		{
			if (el.EType == type) 
			{
				result++;
			}
		}
		return result;
	}

	/// <summary>
	/// Only checks; spending goes through the spend messages.
	/// </summary>
	public bool CanSpendGold(int gold)
	{
		return Gold >= gold;
	}

	public bool CanSpendCrystal(int crystal)
	{
		return Crystals >= crystal;
	}

	/// <summary>
	/// gold is a signed change added to the balance, applied only if the result stays at or above
	/// zero. Example: balance 50 with -80 is ignored; with -30 it leaves 20.
	/// </summary>
	private void SpendGold(int gold)
	{
		if (Gold+gold >= 0) 
		{
			Gold += gold;
			SaveData ();
		}
	}

	private void SpendCrystal(int crystal)
	{
		if (Crystals + crystal >= 0) 
		{
			Crystals += crystal;
			SaveData ();
		}
	}

	/// <summary>
	/// Adds with no lower-bound check; origin is not used here.
	/// </summary>
	private void AddGold(int gold, ResourceOrigin origin)
	{
		Gold += gold;
		SaveData ();
	}

	private void AddCrystal(int crystal, ResourceOrigin origin)
	{
		Crystals += crystal;
		SaveData ();
	}

	/// <summary>
	/// With no stored string the defaults stay. Each module entry is split on underscores and its
	/// first two parts give sprite name and level, so "abc_2" becomes GetModuleS("abc", 2); entries
	/// with fewer than two parts are skipped.
	/// </summary>
	private void LoadData()
	{
		XmlSerializer serializer = new XmlSerializer (typeof(InventorySerializableItem));
		string data = PlayerPrefs.GetString (InventoryKey);
		InventorySerializableItem loaded_inv = new InventorySerializableItem ();
		if (data.Length > 0)
		{
			using(StringReader reader = new StringReader(data))
			{
				loaded_inv = serializer.Deserialize (reader) as InventorySerializableItem;
			}
			inventoryModule = new List<ModulePrototype>();
			foreach(string moduleList in loaded_inv.inventoryModule)
			{
				string[] spriteName = new string[0];
				spriteName = moduleList.Split (new string[]{ "_"}, System.StringSplitOptions.RemoveEmptyEntries);
				if (spriteName.Length > 1) 
				{
					inventoryModule.Add (ScriptableObjectDatabase.GetModuleS (spriteName [0], Convert.ToInt32 (spriteName [1])));
				}
			}
			inventory.moduleOpenNames = new List<string>(loaded_inv.moduleOpenNames);
			Gold = loaded_inv.gold;
			Crystals = loaded_inv.crystals;
			inventoryElements = new List<Element> (loaded_inv.inventoryElements);
		}
	}

	/// <summary>
	/// Null modules are left out; the whole snapshot is written under inventory_key and flushed
	/// with PlayerPrefs.Save.
	/// </summary>
	private void SaveData()
	{
		
		XmlSerializer serializer = new XmlSerializer (typeof(InventorySerializableItem));
		inventory.inventoryModule = new List<string> ();
		foreach(ModulePrototype module in inventoryModule)
		{
			if (module != null)
			{
				inventory.inventoryModule.Add (module.SpriteName+"_"+module.level);
			}
		}
		inventory.gold = Gold;
		inventory.crystals = Crystals;
		inventory.inventoryElements = new List<Element> (inventoryElements);

		using (StringWriter writer = new StringWriter ()) 
		{
			serializer.Serialize (writer, inventory);
			PlayerPrefs.SetString (InventoryKey, writer.ToString());
			PlayerPrefs.Save ();
		}
	}

	/// <summary>
	/// True whenever the recorded level differs from newLevel, including a first run with nothing
	/// recorded (-1).
	/// </summary>
	public bool HaseGifts(int newLevel)
	{
		return GetLastOpenedLevel != newLevel;
	}

	public int GetLastOpenedLevel 
	{
		get
		{
			return PlayerPrefs.GetInt ("level_gift_gotten", -1);
		}
	}

	/// <summary>
	/// No PlayerPrefs.Save call here, so the value persists with the next flush.
	/// </summary>
	public void SaveLevelGiftGotten(int newLevel)
	{
		PlayerPrefs.SetInt ("level_gift_gotten", newLevel);
	}
}
