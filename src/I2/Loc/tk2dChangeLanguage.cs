using UnityEngine;

namespace I2.Loc
{
    public class tk2dChangeLanguage : MonoBehaviour
    {
        /// <summary>
        /// Names must exactly match a language in the sources; an unknown name leaves the language
        /// unchanged.
        /// </summary>
        public void SetLanguage_English()
        { SetLanguage("English"); }

        public void SetLanguage_French()
        { SetLanguage("French"); }

        public void SetLanguage_Spanish()
        { SetLanguage("Spanish"); }

        public void SetLanguage(string LangName)
        {
            if (LocalizationManager.HasLanguage(LangName))	// This check is done in the inspector when the language is selected, but user could have modified it
                LocalizationManager.CurrentLanguage = LangName;
        }
    }
}
