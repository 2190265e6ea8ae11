/*
 * Holds the current display language for every LanguageItem and pushes changes out to them.
 */
using UnityEngine;

namespace Dalrero.Generic
{
    public class LanguageManager : MonoBehaviour
    {
        static SystemLanguage curLanguage = SystemLanguage.Unknown;
        /// <summary>
        /// Until a language is chosen, the stored value is Unknown, which reads as Chinese.
        /// </summary>
        public static SystemLanguage CurLanguage { get => curLanguage == SystemLanguage.Unknown ? SystemLanguage.Chinese : curLanguage; }

        public readonly static SystemLanguage[] LanguagesUsed = { SystemLanguage.Chinese, SystemLanguage.English };
        public static void ShowEnglish() {
            ShowLanguage(SystemLanguage.English);
        }
        public static void ShowChinese()
        {
            ShowLanguage(SystemLanguage.Chinese);
        }

        public static void ShowLanguage(SystemLanguage language)
        {
            curLanguage = language;
            // FindObjectsOfType returns only active objects, so items on inactive objects are not
            // refreshed here.
            LanguageItem[] items = FindObjectsOfType<LanguageItem>();
            foreach (var item in items)
            {
                item.InitTarget();
            }
        }
    }
}
