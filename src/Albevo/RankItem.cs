/*
 * One leaderboard row whose texts and background SetText fills.
 */
using UnityEngine;
using UnityEngine.UI;
using Albevo.Data;

namespace Albevo
{
    /// <summary>
    /// 排名格子
    /// </summary>
    public class RankItem : MonoBehaviour
    {
        /// <summary>
        /// 格子背景
        /// </summary>
        [SerializeField]
        Image backgroundImg;
        /// <summary>
        /// 排名文字
        /// </summary>
        [SerializeField]
        Text rankText;
        /// <summary>
        /// 名字文字
        /// </summary>
        [SerializeField]
        Text usernameText;
        /// <summary>
        /// 进度文字
        /// </summary>
        [SerializeField]
        Text progressText;
        /// <summary>
        /// 步数文字
        /// </summary>
        [SerializeField]
        Text stepText;

        /// <summary>
        /// Progress is shown as packed scene "big-small", e.g. 307 becomes "3-7"; the progress
        /// text, step text and background are optional, and a row without one skips it.
        /// </summary>
        public void SetText(int rank, string username, int progress, int step, Color color)
        {
            rankText.text = rank.ToString();
            usernameText.text = username;
            if (progressText != null)
                progressText.text = (progress / 100).ToString() + "-" + (progress % 100).ToString();
            if (stepText != null)
                stepText.text = step.ToString();
            if (backgroundImg != null)
                backgroundImg.color = color;
        }
    }
}
