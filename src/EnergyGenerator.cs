using UnityEngine;

/// <summary>
/// The player's energy in a battle: starts at the mission's start energy, grows with kills and
/// tower modules, and pays for towers and their levels. Every change is sent as "energy_updated".
/// </summary>
public class EnergyGenerator : MonoBehaviour
{
    public static EnergyGenerator Link;

    [SerializeField]
    private UILabel energyLabel;

    private float energy;

    /// <summary>
    /// Current energy. Setting it refreshes the label and broadcasts "energy_updated".
    /// </summary>
    public float Energy
    {
        get { return energy; }
        set
        {
            energy = value;
            if (energyLabel != null)
                energyLabel.text = Mathf.FloorToInt(energy).ToString();
            Messenger<float>.Broadcast("energy_updated", energy, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    private void Awake()
    {
        Link = this;
        Messenger<IBaseInfo>.AddListener("Object_Die_Start", OnObjectDieStart);
    }

    /// <summary>
    /// Read in Start, so a DataHolder placed in the same scene has run its Awake. Without a
    /// DataHolder the energy starts at 0.
    /// </summary>
    private void Start()
    {
        Energy = DataHolder.Link != null ? DataHolder.Link.GetStartEnergy : 0;
    }

    private void OnDestroy()
    {
        Messenger<IBaseInfo>.RemoveListener("Object_Die_Start", OnObjectDieStart);
        if (Link == this)
            Link = null;
    }

    public bool CanBuy(int cost)
    {
        return energy >= cost;
    }

    /// <summary>
    /// Takes the cost if there is enough energy; returns false and takes nothing otherwise.
    /// </summary>
    public bool Spend(int cost)
    {
        if (!CanBuy(cost))
            return false;
        Energy = energy - cost;
        return true;
    }

    public void AddEnergy(float value)
    {
        Energy = energy + value;
    }

    /// <summary>
    /// A killed unit gives its EnergyCollect. Units that escape send "UnspawnStart" instead, so
    /// they give nothing.
    /// </summary>
    private void OnObjectDieStart(IBaseInfo info)
    {
        UnitBase unit = info as UnitBase;
        if (unit != null && !unit.Unspawned)
            AddEnergy(unit.EnergyCollect);
    }
}
