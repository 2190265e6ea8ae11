/*
 * Localizes a UI Text. One TextData entry per language holds text, font size, font and color.
 * InitTarget copies the entry for LanguageManager.CurLanguage onto the Text and skips fields left
 * unset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Dalrero.Generic
{
    [RequireComponent(typeof(Text))]
    public class LanguageText : LanguageItem
    {
        [Serializable]
        public class TextData
        {
            public SystemLanguage language;
            public int fontSize;
            [TextArea, SerializeField]
            public string text;
            public Font font;
            public Color color;

            public TextData(SystemLanguage p_language, string p_text = "", int fontSize = 0, Font p_font = null, Color p_color = default(Color))
            {
                this.language = p_language;
                this.text = p_text;
                this.fontSize = fontSize;
                this.font = p_font;
                this.color = p_color;
            }

            public static TextData[] GetDataInit()
            {
                SystemLanguage[] languages = LanguageManager.LanguagesUsed;

                List<TextData> targetDatas = new List<TextData>();
                foreach (var lan in languages)
                {
                    targetDatas.Add(new TextData(lan));
                }
                return targetDatas.ToArray();
            }

            public void InitTarget(Text targetText, bool isCoverEmpty = false)
            {
                // Empty text counts as unset unless isCoverEmpty is true. LanguageText passes
                // false, so an empty entry keeps whatever text is already shown.
                if (!string.IsNullOrEmpty(text) || isCoverEmpty)
                {
                    targetText.text = text;
                }
                // A fontSize of 0 or less, a null font and default(Color), which is transparent
                // black, are all treated as leave-as-is.
                if (fontSize > 0)
                {
                    targetText.fontSize = fontSize;
                }
                if (font != null)
                {
                    targetText.font = font;
                }
                if (color != default(Color))
                {
                    targetText.color = color;
                }
            }
        }

        /// <summary>
        /// Seeded with one blank entry per used language, so the Inspector shows a slot for each.
        /// </summary>
        [SerializeField] TextData[] data = TextData.GetDataInit();
        public TextData[] Data { get => data; }
        public override void InitTarget()
        {
            var curLangeageData = FindLanguageData(LanguageManager.CurLanguage);
            var targetText = GetComponent<Text>();
            // Throws when data has no entry for the current language, since FindLanguageData then
            // returns null.
            curLangeageData.InitTarget(targetText);
        }

        public TextData FindLanguageData(SystemLanguage curLanguage)
        {
            return Array.Find(this.data, item => item.language == curLanguage);
        }
    }
}
