/*
 * Base for rank screens, giving them the scene's AlbevoPacker.
 */
using UnityEngine;

namespace Albevo
{
    /// <summary>
    /// 存放和排名相关打UI基类
    /// </summary>
    public class RankUI : MonoBehaviour
    {
        AlbevoPacker packer;
        /// <summary>
        /// Searches the scene on first use and caches the result; if none exists it stays null and
        /// the search repeats next time.
        /// </summary>
        protected AlbevoPacker Packer
        {
            get
            {
                if (packer == null)
                {
                    packer = FindObjectOfType<AlbevoPacker>();
                }
                return packer;
            }
        }

    }
}
