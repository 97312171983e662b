/*
 * Fills the attached popup list with the source's languages and selects the current language, or
 * the first item if it is absent. Any later selection becomes the current language.
 */
using UnityEngine;

namespace I2.Loc{
	public class LanguagePopup : MonoBehaviour
	{
		public LanguageSource Source;

		void Start()
		{
			UIPopupList uiPopupList = GetComponent<UIPopupList>();
			uiPopupList.items = Source.GetLanguages(true);
			EventDelegate.Add(uiPopupList.onChange, OnValueChange);

			int idx =uiPopupList.items.IndexOf ( LocalizationManager.CurrentLanguage );
			uiPopupList.value = uiPopupList.items [ idx>=0 ? idx : 0 ];
		}

		public void OnValueChange ()
		{
			LocalizationManager.CurrentLanguage = UIPopupList.current.value;
		}
	}

}
