// Stand-in for I2 Localization's Localize component, written from the callers (CallbackNotification, EventCallback).
using UnityEngine;

namespace I2.Loc
{
	/// <summary>
	/// Shows its term's translation on a UILabel of the same object. Localizes on OnEnable, on Start
	/// and whenever the current language changes.
	/// </summary>
	public class Localize : MonoBehaviour
	{
		public string Term;

		/// <summary>
		/// The translation being applied; callbacks may rewrite it before it reaches the label.
		/// </summary>
		public static string MainTranslation;

		/// <summary>
		/// Raised after MainTranslation is set and before it is applied.
		/// </summary>
		public EventCallback LocalizeCallBack = new EventCallback();

		void OnEnable()
		{
			OnLocalize();
		}

		void Start()
		{
			OnLocalize();
		}

		/// <summary>
		/// Does nothing without a term.
		/// </summary>
		public void OnLocalize()
		{
			if (string.IsNullOrEmpty(Term))
				return;
			MainTranslation = LocalizationManager.GetTermTranslation(Term);
			if (LocalizeCallBack != null)
				LocalizeCallBack.Execute(this);
			UILabel label = GetComponent<UILabel>();
			if (label != null)
				label.text = MainTranslation;
		}
	}
}
