/*
 * Keeps a static list of enabled EscapeEvent components in the order they were enabled. On each
 * Escape press it calls InvokeOnEsc on the last entry only, so the UI opened most recently
 * responds first. The list is shared by every instance and survives scene loads. Quit and the
 * scene-loading methods are there for UI event wiring.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Albevo
{
    public class EscapeEventStack : MonoBehaviour
    {
        /// <summary>
        /// 用一个栈来维护按下escape后点击的ui
        /// </summary>
        private static List<EscapeEvent> menuStack = new List<EscapeEvent>();

        public static void Remove(EscapeEvent escCom)
        {
            if (menuStack.Contains(escCom))
            {
                menuStack.Remove(escCom);
            }
        }

        /// <summary>
        /// No duplicate check is done. Pairing EscapeEvent's OnEnable with its OnDisable keeps one
        /// entry per enabled component.
        /// </summary>
        public static void Add(EscapeEvent escCom)
        {
            menuStack.Add(escCom);
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Destroyed components compare equal to null under Unity's operator. They are
                // pruned here so the last entry is always a live one.
                RemoveNull();
                if (menuStack != null && menuStack.Count > 0)
                {
                    menuStack[menuStack.Count - 1].InvokeOnEsc();
                }
            }
        }

        // 数据清理
        static private void RemoveNull()
        {
            for (int i = 0; i < menuStack.Count; i++)
            {
                if (menuStack[i] == null)
                {
                    // The index is decremented so the element that shifts into the removed slot is
                    // checked next.
                    menuStack.RemoveAt(i--);
                }
            }
        }

        public void Quit()
        {
            Application.Quit();
        }

        public void LoadScene(int sceneBuildIndex)
        {
            SceneManager.LoadScene(sceneBuildIndex);
        }

        public void LoadSceneAsync(int sceneBuildIndex)
        {
            SceneManager.LoadSceneAsync(sceneBuildIndex);
        }
    }
}
