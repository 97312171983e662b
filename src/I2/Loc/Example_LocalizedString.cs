using UnityEngine;

namespace I2.Loc
{
    /// <summary>
    /// Start overwrites any term set in the inspector.
    /// </summary>
    public class Example_LocalizedString : MonoBehaviour
    {
        public LocalizedString _MyLocalizedString;

        public string _NormalString;

        /// <summary>
        /// Still a plain string; the attribute only shows a term picker in the inspector.
        /// </summary>
        [TermsPopup]
        public string _StringWithTermPopup;

        void Start() 
        {
            _MyLocalizedString = "Term1";	// This calls the string --> LocalizedString implicit conversion
            Debug.Log(_MyLocalizedString);

            _MyLocalizedString = "Term2";	// This calls the string --> LocalizedString implicit conversion
            string TextToShow = _MyLocalizedString;	// This calls the LocalizedString --> string implicit conversion
            Debug.Log(TextToShow);			// This uses the regular system.string method
        }
    }
}
