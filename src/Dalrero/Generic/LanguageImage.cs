/*
 * Swaps an Image's sprite, color and size per language. The component keeps ImageData entries,
 * seeded with one per language in LanguageManager.LanguagesUsed. InitTarget applies the entry that
 * matches LanguageManager.CurLanguage. It runs on Awake through LanguageItem, and again whenever
 * LanguageManager.ShowLanguage refreshes all items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Dalrero.Generic
{
    [RequireComponent(typeof(Image))]
    public class LanguageImage : LanguageItem
    {
        [Serializable]
        public class ImageData
        {
            public SystemLanguage language;
            public Sprite sprite;
            public Color color;
            public Vector2 sizeDelta;

            public ImageData(SystemLanguage p_language, Sprite p_sprite = null, Color p_color = default(Color), Vector2 p_sizeDelta = default(Vector2))
            {
                language = p_language;
                sprite = p_sprite;
                color = p_color;
                sizeDelta = p_sizeDelta;
            }

            public static ImageData[] GetDataInit()
            {
                SystemLanguage[] languages = LanguageManager.LanguagesUsed;

                List<ImageData> targetDatas = new List<ImageData>();
                foreach (var lan in languages)
                {
                    targetDatas.Add(new ImageData(lan));
                }
                return targetDatas.ToArray();
            }

            public void InitTarget(Image targetImage)
            {
                if (sprite != null)
                {
                    targetImage.sprite = sprite;
                }
                // default(Color) is transparent black (0,0,0,0), so exactly that color counts as
                // unset and leaves the Image's color alone. A zero sizeDelta likewise keeps the
                // current size.
                if (color != default(Color))
                {
                    targetImage.color = color;
                }
                if (sizeDelta != default(Vector2))
                {
                    (targetImage.transform as RectTransform).sizeDelta = sizeDelta;
                }
            }
        }

        /// <summary>
        /// New components start with one empty entry per used language (Chinese, English) for the
        /// Inspector; serialized data replaces these when the component loads.
        /// </summary>
        [SerializeField] ImageData[] data = ImageData.GetDataInit();
        public ImageData[] Data { get => data; }
        public override void InitTarget()
        {
            var curLangeageData = FindLanguageData(LanguageManager.CurLanguage);
            var targetImage = GetComponent<Image>();
            curLangeageData.InitTarget(targetImage);
        }

        public ImageData FindLanguageData(SystemLanguage curLanguage)
        {
            // Returns the first matching entry, or null when there is none; in that case
            // InitTarget throws on the null entry.
            return Array.Find(this.data, item => item.language == curLanguage);
        }
    }
}
