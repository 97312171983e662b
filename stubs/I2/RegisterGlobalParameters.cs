// Stand-in for I2 Localization's RegisterGlobalParameters, written from the callers (GlobalParametersExample).
using UnityEngine;

namespace I2.Loc
{
	/// <summary>
	/// Supplies the values of {[NAME]} parameters in translations while it is enabled.
	/// </summary>
	public class RegisterGlobalParameters : MonoBehaviour
	{
		/// <summary>
		/// Registers once and re-localizes the active Localize components.
		/// </summary>
		public virtual void OnEnable()
		{
			if (!LocalizationManager.ParamManagers.Contains(this))
			{
				LocalizationManager.ParamManagers.Add(this);
				LocalizationManager.LocalizeAll();
			}
		}

		public virtual void OnDisable()
		{
			LocalizationManager.ParamManagers.Remove(this);
		}

		/// <summary>
		/// The value of the named parameter, or null when this manager does not know it.
		/// </summary>
		public virtual string GetParameterValue(string ParamName)
		{
			return null;
		}
	}
}
