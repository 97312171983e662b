using UnityEngine;

namespace I2.Loc
{
    public class dfSetLanguage : MonoBehaviour
    {
        /// <summary>
        /// Must match a language name; an unknown name makes clicks do nothing.
        /// </summary>
        public string Language;

        void OnClick()
        {
            if (LocalizationManager.HasLanguage(Language))	// This check is done in the inspector when the language is selected, but user could have modified it
                LocalizationManager.CurrentLanguage = Language;
        }
    }
}
