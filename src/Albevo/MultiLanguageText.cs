/*
 * Lets a UI Text show one of two strings chosen by the language of the text typed in the editor.
 * On first use it checks whether that placeholder starts with a non-ASCII character, then blanks
 * it. SetContent then writes the Chinese or English string and Clear empties the label.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Albevo
{
    [RequireComponent(typeof(Text))]
    public class MultiLanguageText : MonoBehaviour
    {
        bool isChinese;
        Text text;
        private void Start()
        {
            Init();
        }
        /// <summary>
        /// Called from SetContent and Clear as well as Start, so the language is detected even when
        /// content is set before Start runs.
        /// </summary>
        void Init()
        {
            if (text == null)
            {
                text = GetComponent<Text>();
                string editorText = text.text;
                // A first character code of 128 or above counts as Chinese; an empty placeholder
                // counts as English.
                isChinese = string.IsNullOrEmpty(editorText) ? false : editorText[0] >= 128;
                text.text = string.Empty;
            }
        }

        public void SetContent(string chinese, string english)
        {
            Init();
            if (this.isChinese)
                this.text.text = chinese;
            else
                this.text.text = english;
        }

        public void Clear()
        {
            Init();
            if (this.text.text != string.Empty)
                this.text.text = string.Empty;
        }
    }
}
