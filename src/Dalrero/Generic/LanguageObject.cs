/*
 * Shows one GameObject per language and hides the rest. Each LItemData pairs a language with an
 * object. InitTarget walks every entry and activates its object only when the entry's language
 * equals LanguageManager.CurLanguage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Dalrero.Generic
{
    public class LanguageObject : LanguageItem
    {
        [Serializable]
        public class LItemData
        {
            public SystemLanguage language;
            public GameObject obj;

            public LItemData(SystemLanguage p_language, GameObject p_obj = null)
            {
                language = p_language;
                obj = p_obj;
            }

            public static LItemData[] GetDataInit()
            {
                SystemLanguage[] languages = LanguageManager.LanguagesUsed;

                List<LItemData> targetDatas = new List<LItemData>();
                foreach (var lan in languages)
                {
                    targetDatas.Add(new LItemData(lan, null));
                }
                return targetDatas.ToArray();
            }

            public void InitTarget(SystemLanguage targetLanguage)
            {
                if (obj != null)
                {
                    // Entries for other languages deactivate their objects. If the current
                    // language has no entry, every listed object ends up hidden; an object listed
                    // twice follows the later entry.
                    obj.SetActive(language == targetLanguage);
                }
            }
        }

        /// <summary>
        /// Starts with one entry per used language and no objects.
        /// </summary>
        [SerializeField] LItemData[] data = LItemData.GetDataInit();
        public LItemData[] Data { get => data; }

        public override void InitTarget()
        {
            SystemLanguage targetLanguage = LanguageManager.CurLanguage;
            Array.ForEach(this.data, item => item.InitTarget(targetLanguage));
        }

        public LItemData FindLanguageData(SystemLanguage curLanguage)
        {
            return Array.Find(this.data, item => item.language == curLanguage);
        }
    }
}
