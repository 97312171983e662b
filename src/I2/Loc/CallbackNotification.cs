/*
 * When localization changes, replaces the {PLAYER_COLOR} placeholder in the main translation with
 * the translated "Color/Red" term.
 */
using UnityEngine;

namespace I2.Loc
{
	public class CallbackNotification : MonoBehaviour
	{
		// Event called by the LocalizationManager
		public void OnModifyLocalization()
		{
			if (string.IsNullOrEmpty(Localize.MainTranslation))
				return;

			string color = LocalizationManager.GetTermTranslation("Color/Red");
			Localize.MainTranslation = Localize.MainTranslation.Replace("{PLAYER_COLOR}", color);
		}
	}
}
