/*
 * One row of a news list: SetData fills the title label, shows the unread marker only when isRead
 * is false, and keeps the title and description in public fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewsElement : MonoBehaviour {
  [SerializeField]
  private UILabel titlle = null;
  [SerializeField]
  private GameObject readChecker = null;

  public string titlleString = string.Empty;
  public string descritprion = string.Empty;

  public void SetData(string text, bool isRead, string description) {
    readChecker.SetActive(!isRead);
    titlle.text = text;
    titlleString = text;
    descritprion = description;
  }
}
