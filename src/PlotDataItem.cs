using System;
using UnityEngine;

/// <summary>
/// One story line: the two character pictures, who speaks, and the localization keys (under
/// "plots/") of the text and the speaker's name.
/// </summary>
[Serializable]
public class PlotDataItem {
  public Texture leftCharacter;
  public Texture rightCharacter;
  public CHARACTER_POSITION speakerPosition;
  public string speakerText;
  public string speakerName;
}
