// Stand-in for I2 Localization's TermsPopup attribute, written from the callers (Example_LocalizedString).
using UnityEngine;

namespace I2.Loc
{
	/// <summary>
	/// Marks a string field as holding a term; only the inspector reads it.
	/// </summary>
	public class TermsPopup : PropertyAttribute
	{
	}
}
