/*
 * Lists the saved prototypes as tiles. Show localizes the two titles and initializes tile i from
 * DataHolder prototype i. A "save_prototype_event" carrying an index initializes only that tile
 * again. The panel hides itself in Awake.
 */
using I2.Loc;
using System.Collections.Generic;
using UnityEngine;

public class PrototypeScene : PanelView
{
    [SerializeField]
    private UILabel title1;

    [SerializeField]
    private UILabel title2;

    [SerializeField]
    private List<PrototypeItemView> prototyps = new List<PrototypeItemView>();

    public void CloseButtonClick()
    {
        // Closing asks for the mission panel through "switch_panel" and does not call Hide here.
        Messenger<PANEL_TYPE>.Broadcast("switch_panel", PANEL_TYPE.MISSION, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    private void Awake()
    {
        Messenger<int>.AddListener("save_prototype_event", UpdatePrototypeEvent);
        Hide();
    }

    private void OnDestroy()
    { 
        Messenger<int>.RemoveListener("save_prototype_event", UpdatePrototypeEvent);
    }

    private void UpdatePrototypeEvent(int index)
    {
        // The index must be valid both for the tiles and for the DataHolder list.
        prototyps[index].Init(this, index, DataHolder.Link.prototypes[index]);
    }

    public override void Hide()
    {
        gameObject.SetActive(false);
    }

    public override void Show()
    {
        gameObject.SetActive(true);
        title1.text = ScriptLocalization.Get("basis/prototype_panal_title_1");
        title2.text = ScriptLocalization.Get("basis/prototype_panal_title_2");
        // Loops over the tiles, so the DataHolder list needs at least as many prototypes as there
        // are tiles.
        for (int i = 0; i < prototyps.Count; i++)
        {
            prototyps[i].Init(this, i, DataHolder.Link.prototypes[i]);
        }
    }
}
