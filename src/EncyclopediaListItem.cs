/*
 * Shows one entry of an encyclopedia list. Init stores a key, sets the title and shows or hides a
 * "new" marker. A click passes the stored key to the callback given to Init. Select toggles the
 * highlight and always hides the marker.
 */
using System;
using UnityEngine;

public class EncyclopediaListItem : MonoBehaviour
{
    [SerializeField]
    private GameObject notice;
    [SerializeField]
    private GameObject selector;
    [SerializeField]
    private UILabel title;

    private Action<string> action;
    public string key = string.Empty;

    public void Init(string itemName, string key, Action<string> action = null, bool isnew = true)
    {
        this.key = key;
        notice.SetActive(isnew);
        title.text = itemName;

        // A null action keeps any callback set by an earlier Init, so a reused item still reports
        // clicks.
        if (action != null)
        {
            this.action = action;
        }
    }

    public void Select(bool select)
    {
        selector.SetActive(select);
        notice.SetActive(false);
    }

    void OnClick()
    {
        Debug.LogError("Click");

        if (action != null)
        {
            Debug.LogError("action");
            action(this.key);
        }
    }
}
