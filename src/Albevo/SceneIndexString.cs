/*
 * Whenever enabled, sets its own Text to the current level: the big index in Roman numerals and
 * the small index, joined by a dash.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Albevo
{
    /// <summary>
    /// 返回场景关卡
    /// </summary>
    public class SceneIndexString : MonoBehaviour
    {
        private Text text;

        private void OnEnable()
        {
            GetComponent<Text>().text = string.Format("{0}-{1}", 
                MyMathf.ToRomanNumerals(ScenesData.curBigIndex), 
                ScenesData.curSmallIndex);
        }
    }
}
