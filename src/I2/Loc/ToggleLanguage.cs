/*
 * Starting three seconds after Start, switches to the next language every three seconds and wraps
 * around.
 */
using UnityEngine;

namespace I2.Loc
{
    public class ToggleLanguage : MonoBehaviour
    {
        void Start()
        {
            Invoke("test", 3);
        }

        void test()
        {
            var languages = LocalizationManager.GetAllLanguages(true);
            int idx = languages.IndexOf(LocalizationManager.CurrentLanguage);
            // Example: with 3 languages and index 2, (2+1)%3 gives 0. An unknown current language
            // resets to index 0.
            if (idx < 0) idx = 0; else idx = (idx + 1) % languages.Count;
            LocalizationManager.CurrentLanguage = languages[idx];

            Invoke("test", 3);
        }
    }
}
