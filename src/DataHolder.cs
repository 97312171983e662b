/*
 * Keeps one persistent instance that holds up to nine prototype slots, applies prototype changes
 * that arrive as Messenger events, and stores each slot in PlayerPrefs. The first instance
 * survives scene loads and either loads the saved slots or writes the inspector defaults over
 * them; any later instance sets new_game to 1 and destroys itself. Each update handler changes the
 * matching slots and broadcasts save_prototype_event with the slot index. SavePrototypeEvent
 * receives that broadcast and writes the slot as JSON, or as XML PrototypeData when OldSave is
 * set. Every handler except SetMissionStartData returns early unless isMain is set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using System.Xml.Serialization;
using UnityEngine.SocialPlatforms;
using UnityEngine.Assertions;

public class DataHolder: MonoBehaviour
{
    private bool clearStart;

    [SerializeField]
    private bool startAtScene;

    private const string COUNT_START_GAME = "COUNT_START";

    public static DataHolder Link;

    private bool isMain;

    private const string Prototype_key = "prototype_data";
    private const int MAX_COUN_PROTOTYPE = 9;
    public bool OldSave = false;
    public List<Prototype> prototypes = new List<Prototype>();

    [SerializeField]
    private int MaxSoul = 10;

    [SerializeField]
    public int StartEnergy = 90;

    [SerializeField]
    private List<Basis> allBasis = new List<Basis>();

    void Awake()
    {
        Screen.sleepTimeout = -1;
        Messenger<int, int, ModulePrototype>.AddListener("module_in_prototype_updated", ModuleUpdated);
        Messenger<Prototype, Element>.AddListener("element_in_prototype_updated", ElementUpdated);
        Messenger<Prototype, Upgrade>.AddListener("add_upgrade_to_prototype", AddUpgrade);
        Messenger<int, int>.AddListener("set_misssion_start_data", SetMissionStartData);
        Messenger<Basis>.AddListener("open_basis", OpenBasis);
        Messenger<int>.AddListener("save_prototype_event", SavePrototypeEvent);

        // Listeners are added before this check, so a duplicate subscribes too until it is
        // destroyed; the isMain guards keep its handlers from changing or saving anything.
        if (Link == null)
        {
            PlayerPrefs.SetInt("new_game", 0);
            // isMain must be set before LoadAllPrototype, which returns at once without it.
            isMain = true;
            // GetInt defaults to 1, so a missing clear_start key counts as a clear start.
            clearStart = (PlayerPrefs.GetInt("clear_start", 1) == 1) || startAtScene;
            if (!clearStart)
            {
                LoadAllPrototype();
                // LoadAllPrototype has just increased COUNT_START, so after a loaded start the
                // counter always ends at 0.
                PlayerPrefs.SetInt(COUNT_START_GAME, 0);
            }
            Link = this;
            DontDestroyOnLoad(this);

            // A clear start outside startAtScene writes every slot from the inspector data, so
            // later loads read those defaults.
            if (clearStart && !startAtScene)
            {
                SaveAllPrototype(false);
            }
        }
        else
        {
            PlayerPrefs.SetInt("new_game", 1);
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Gives the basis to the first slot that has none and saves only that slot. Example: slots 0
    /// and 1 have a basis and slot 2 has none, so slot 2 gets it and index 2 is broadcast. If every
    /// slot has a basis, nothing changes.
    /// </summary>
    private void OpenBasis(Basis basis)
    {
        if (!isMain)
        {
            return;
        }

        int c = 0;
        foreach (var proto in prototypes)
        {
            if (proto.MyBasis == null)
            {
                proto.MyBasis = basis;
                Debug.LogError(c + " " + basis.name);
                Messenger<int>.Broadcast("save_prototype_event", c);
                break;
            }
            c++;
        }
    }

    private void SavePrototypeEvent(int index)
    {
        SavePrototype(index);
    }

    /// <summary>
    /// Matches slots by basis reference and adds the upgrade to each match, not just the first.
    /// Slots with a null MyUpgrades list are skipped. A prototype with a null basis matches every
    /// slot that has no basis.
    /// </summary>
    private void AddUpgrade(Prototype prototype, Upgrade upgrade)
    {
        if (!isMain)
        {
            return;
        }

        int c = 0;
        foreach (var proto in prototypes)
        {
            if (proto.MyBasis == prototype.MyBasis && proto.MyUpgrades != null)
            {
                proto.MyUpgrades.Add(upgrade);
                Messenger<int>.Broadcast("save_prototype_event", c);
            }
            c++;
        }
    }

    private void ModuleUpdated(int prototypeIndex, int moduleIndex, ModulePrototype module)
    {
        if (!isMain)
        {
            return;
        }

        // Only the slot index is checked against the list; moduleIndex goes straight into MyModes.
        if ((prototypeIndex < prototypes.Count) && prototypes[prototypeIndex] != null)
        {
            prototypes[prototypeIndex].MyModes[moduleIndex] = module;
            Messenger<int>.Broadcast("save_prototype_event", prototypeIndex);
        }
    }

    /// <summary>
    /// Like AddUpgrade, this sets the element on each slot that shares the prototype's basis and
    /// saves each of them.
    /// </summary>
    private void ElementUpdated(Prototype prototype, Element element)
    {
        if (!isMain)
        {
            return;
        }

        int c = 0;
        foreach (var proto in prototypes)
        {
            if (proto.MyBasis == prototype.MyBasis)
            {
                proto.MyElement = element;
                Messenger<int>.Broadcast("save_prototype_event", c);
            }
            c++;
        }
    }

    void OnDestroy()
    {
        Messenger<int, int, ModulePrototype>.RemoveListener("module_in_prototype_updated", ModuleUpdated);
        Messenger<Prototype, Element>.RemoveListener("element_in_prototype_updated", ElementUpdated);
        Messenger<Prototype, Upgrade>.RemoveListener("add_upgrade_to_prototype", AddUpgrade);
        Messenger<int>.RemoveListener("save_prototype_event", SavePrototypeEvent);
        Messenger<int, int>.RemoveListener("set_misssion_start_data", SetMissionStartData);
        Messenger<Basis>.RemoveListener("open_basis", OpenBasis);
    }

    /// <summary>
    /// Has no isMain guard, so any instance that is still subscribed stores the values.
    /// </summary>
    private void SetMissionStartData(int maxSoul, int startEnergy)
    {
        MaxSoul = maxSoul;
        StartEnergy = startEnergy;
    }

    public int GetMaxSoul { get { return MaxSoul; } }

    public int GetStartEnergy { get { return StartEnergy; } }

    void LoadAllPrototype()
    {
        if (!isMain)
        {
            return;
        }

        // FromJsonOverwrite fills the existing slot object in place, so the list must already hold
        // the slot objects set in the inspector. An empty saved string leaves the slot unchanged.
        for (int i = 0; i < MAX_COUN_PROTOTYPE; i++)
        {
            string data = clearStart ? string.Empty : PlayerPrefs.GetString(Prototype_key + "_" + i);
            try
            {
                if ((prototypes != null) && (prototypes[i] != null) && (data.Length > 0))
                {
                    JsonUtility.FromJsonOverwrite(data, prototypes[i]);
                }
            }
            catch (Exception ex)
            {
                Debug.LogWarning("Error in Serialization-deserialization trying to do it old way " + ex);
                var xmlSerializer = new XmlSerializer(typeof(PrototypeData));
                string xmlData = clearStart ? string.Empty : PlayerPrefs.GetString(Prototype_key + "_" + i);
                PrototypeData pData = new PrototypeData();
                if (xmlData.Length > 0)
                {
                    using (var textReader = new StringReader(xmlData))
                    {
                        pData = xmlSerializer.Deserialize(textReader) as PrototypeData;
                    }
                }


                if ((prototypes != null) && (prototypes[i] != null))
                {
                    prototypes[i].Data = pData;
                    if (prototypes[i].Data.MyBasis != null)
                    {
                        // The deserialized basis, element and upgrades are replaced by the
                        // database objects with the same name or element type.
                        prototypes[i].MyBasis = ScriptableObjectDatabase.GetBasisByNameS(prototypes[i].MyBasis.name);
                    }

                    prototypes[i].MyElement = ScriptableObjectDatabase.GetElementS(prototypes[i].MyElement.EType);
                    var up = new List<Upgrade>();
                    foreach (var upg in prototypes[i].MyUpgrades)
                    {
                        up.Add(ScriptableObjectDatabase.GetUpgradeByNameS(upg.name));
                    }
                    prototypes[i].MyUpgrades = up;
                    // Rewrites the slot at once, in JSON unless OldSave is set, so the next load
                    // takes the normal path.
                    SavePrototype(i);
                }
            }
        }

        // Counts loaded starts, though Awake sets this key back to 0 right after the call.
        PlayerPrefs.SetInt(COUNT_START_GAME, PlayerPrefs.GetInt(COUNT_START_GAME, 0) + 1);
    }

    /// <summary>
    /// Linear search of allBasis by name; returns the first match, or null when no name matches.
    /// </summary>
    public Basis GetBasis(string name)
    {
        Basis basis = null;
        foreach (var one in allBasis)
        {
            if (one.name == name)
            {
                return one;
            }
        }
        return basis;
    }

    void SaveAllPrototype(bool isClear = false)
    {
        if (!isMain)
        {
            return;
        }

        for (int i = 0; i < MAX_COUN_PROTOTYPE; i++)
        {
            SavePrototype(i, isClear);
        }
    }

    /// <summary>
    /// Returns null both for an index at or past Count and for an empty slot.
    /// </summary>
    public Prototype GetPrototype(int index)
    {
        if ((prototypes.Count > index) && (prototypes[index] != null))
        {
            return prototypes[index];
        }
        return null;
    }

    /// <summary>
    /// Key is Prototype_key plus the index, for example "prototype_data_3" for slot 3. isClear only
    /// affects the XML path, where it writes an empty PrototypeData; the JSON path always writes
    /// the current slot. Each call flushes PlayerPrefs with Save.
    /// </summary>
    void SavePrototype(int index, bool isClear = false)
    {
        if (!isMain)
        {
            return;
        }

        if ((prototypes.Count > index) && (prototypes[index] != null))
        {
            if (OldSave)
            {
                var xmlSerializer = new XmlSerializer(typeof(PrototypeData));
                PrototypeData data = isClear ? new PrototypeData() : prototypes[index].Data;
                using (var textWriter = new StringWriter())
                {
                    xmlSerializer.Serialize(textWriter, data);
                    PlayerPrefs.SetString(Prototype_key + "_" + index, textWriter.ToString());
                    PlayerPrefs.Save();
                }
            }
            else
            {
                var data = JsonUtility.ToJson(prototypes[index]);
                PlayerPrefs.SetString(Prototype_key + "_" + index, data);
                PlayerPrefs.Save();
            }
        }
    }
}
