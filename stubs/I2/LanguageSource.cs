// Stand-in for I2 Localization's LanguageSource, written from the callers (LanguagePopup).
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
	/// <summary>
	/// A source of languages; here every source shows the languages of the one terms file.
	/// </summary>
	public class LanguageSource : MonoBehaviour
	{
		/// <summary>
		/// A new list of the language names. Every language is enabled.
		/// </summary>
		public List<string> GetLanguages(bool SkipDisabled)
		{
			return LocalizationManager.GetAllLanguages(SkipDisabled);
		}
	}
}
