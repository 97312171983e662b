/*
 * Shows a fixed list of mission item views and fills them one slot at a time. Awake hides the
 * whole pack, Show and Hide toggle it, and Init fills slot i from a MissionItem or hides that
 * slot.
 */
using System.Collections.Generic;
using UnityEngine;


public class MissionPack : MonoBehaviour
{

    [SerializeField] private List<MissionItemViewNew> items    = new List<MissionItemViewNew>();
    [SerializeField] private List<MissionItemViewNew> dopItems = new List<MissionItemViewNew>();


    // awake
    void Awake()
    {
        Hide();
    }


    public void Show()
    {
        gameObject.SetActive( true );
    }


    public void Hide()
    {
        gameObject.SetActive( false );
    }


    /// <summary>
    /// If i is out of range or the view in that slot is null, the call does nothing. A null item
    /// hides the slot, and the earlier content stays on the disabled view.
    /// </summary>
    public void Init( int i, MissionItem item, MissionPanel missionPanel )
    {
        if ( items.Count > i && items[ i ] != null && item != null )
        {
            items[ i ].gameObject.SetActive( true );
            items[ i ].Init( item, missionPanel );
        }
        else if ( items.Count > i && items[ i ] != null )
            items[ i ].gameObject.SetActive( false );
    }
}
