using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Build menu: a click on a drop area offers every design that has a basis, with its energy cost
/// (greyed while the energy is short). Choosing one pays, builds the tower on the area, makes the
/// area an obstacle and sends "TowerBuild".
/// </summary>
public class TowerCreatorView : MonoBehaviour
{
    /// <summary>
    /// The menu shown and hidden; may be empty.
    /// </summary>
    [SerializeField]
    private GameObject panel;
    /// <summary>
    /// Parent of the design buttons; they are laid out when it has a UIGrid.
    /// </summary>
    [SerializeField]
    private UIGrid grid;
    [SerializeField]
    private TowerProtatypeView itemPrefab;
    /// <summary>
    /// Tower prefabs, one per basis, named like the basis asset. A basis without one gets a plain
    /// tower made here.
    /// </summary>
    [SerializeField]
    private List<GameObject> towerPrefabs = new List<GameObject>();
    /// <summary>
    /// Parent of the built towers; may be empty.
    /// </summary>
    [SerializeField]
    private Transform towersParent;

    /// <summary>
    /// True when the menu opens, false when it closes.
    /// </summary>
    public event Action<bool> ShowEvent;

    private readonly List<TowerProtatypeView> items = new List<TowerProtatypeView>();
    private DropArea currentArea;

    private void Awake()
    {
        Messenger<DropArea>.AddListener("drop_area_click", OnDropAreaClick);
        Messenger<TowerBase>.AddListener("tower_click", OnTowerClick);
        Messenger<float>.AddListener("energy_updated", OnEnergyUpdated);
        if (panel != null)
            panel.SetActive(false);
    }

    private void OnDestroy()
    {
        Messenger<DropArea>.RemoveListener("drop_area_click", OnDropAreaClick);
        Messenger<TowerBase>.RemoveListener("tower_click", OnTowerClick);
        Messenger<float>.RemoveListener("energy_updated", OnEnergyUpdated);
    }

    /// <summary>
    /// A second click on the same area closes the menu.
    /// </summary>
    private void OnDropAreaClick(DropArea area)
    {
        if (area == null)
            return;
        if (area == currentArea)
            Hide();
        else
            Show(area);
    }

    private void OnTowerClick(TowerBase tower)
    {
        if (currentArea != null)
            Hide();
    }

    private void OnEnergyUpdated(float energy)
    {
        if (currentArea != null)
            UpdateItems();
    }

    private List<Prototype> GetDesigns()
    {
        List<Prototype> designs = new List<Prototype>();
        if (DataHolder.Link != null)
            foreach (Prototype prototype in DataHolder.Link.prototypes)
                if (prototype != null && prototype.MyBasis != null)
                    designs.Add(prototype);
        return designs;
    }

    private void Show(DropArea area)
    {
        if (currentArea != null)
            currentArea.SetVisibleState(DropAreaViewState.VISIBLE);
        currentArea = area;
        currentArea.SetVisibleState(DropAreaViewState.SELECT);

        List<Prototype> designs = GetDesigns();
        for (int i = 0; i < designs.Count; i++)
        {
            if (i == items.Count)
            {
                GameObject parent = grid != null ? grid.gameObject : (panel != null ? panel : gameObject);
                TowerProtatypeView item = NGUITools.AddChild(parent, itemPrefab.gameObject).GetComponent<TowerProtatypeView>();
                item.towerClick = OnDesignClick;
                items.Add(item);
            }
            items[i].gameObject.SetActive(true);
            items[i].Init(designs[i]);
        }
        for (int i = designs.Count; i < items.Count; i++)
            items[i].gameObject.SetActive(false);

        if (panel != null)
            panel.SetActive(true);
        if (grid != null)
            grid.Reposition();
        UpdateItems();

        if (ShowEvent != null)
            ShowEvent(true);
    }

    private void Hide()
    {
        if (currentArea != null && currentArea.Availiable)
            currentArea.SetVisibleState(DropAreaViewState.VISIBLE);
        currentArea = null;
        if (panel != null)
            panel.SetActive(false);
        foreach (TowerProtatypeView item in items)
            item.gameObject.SetActive(false);

        if (ShowEvent != null)
            ShowEvent(false);
    }

    /// <summary>
    /// Designs the player cannot pay for are greyed and take no clicks.
    /// </summary>
    private void UpdateItems()
    {
        foreach (TowerProtatypeView item in items)
            if (item.gameObject.activeSelf)
                item.ColliderEnabled(EnergyGenerator.Link != null && EnergyGenerator.Link.CanBuy(item.Cost));
    }

    private void OnDesignClick(string prototypeId)
    {
        DropArea area = currentArea;
        if (area == null || DataHolder.Link == null)
            return;
        Prototype prototype = GetDesigns().Find(p => p.PrototypeId == prototypeId);
        if (prototype == null)
            return;
        int cost = prototype.GetBaseCost();
        if (EnergyGenerator.Link == null || !EnergyGenerator.Link.Spend(cost))
            return;

        TowerBase tower = CreateTower(prototype);
        tower.transform.position = area.transform.position;
        // The area is hidden and takes no clicks until the tower is sold.
        area.Availiable = false;
        area.SetObstacle(true);
        tower.Init(prototype, area, cost);
        Messenger<TowerBase>.Broadcast("TowerBuild", tower, MessengerMode.DONT_REQUIRE_LISTENER);
        Hide();
    }

    /// <summary>
    /// A plain tower is made inactive first, so every component exists when their Awake runs.
    /// </summary>
    private TowerBase CreateTower(Prototype prototype)
    {
        GameObject prefab = towerPrefabs.Find(p => p != null && p.name == prototype.MyBasis.name);
        GameObject go;
        if (prefab != null)
        {
            go = Instantiate(prefab);
        }
        else
        {
            go = new GameObject(prototype.MyBasis.name);
            go.SetActive(false);
            go.AddComponent<BoxCollider>();
            go.AddComponent<BasicAI>();
            go.AddComponent<ModuleAttacker>();
            go.AddComponent<TowerBase>();
            go.AddComponent<TowerClick>();
            go.SetActive(true);
        }
        if (towersParent != null)
            go.transform.SetParent(towersParent, true);
        return go.GetComponent<TowerBase>();
    }
}
