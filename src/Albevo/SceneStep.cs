/*
 * Holds one level's step thresholds parsed from a dash-split line: the first two fields are the
 * big and small level numbers, and the rest are thresholds in order. GetIndex finds the first
 * threshold at or above a given step count.
 */
using UnityEngine;

namespace Albevo
{
    namespace Data
    {
        /// <summary>
        /// 单步时间。
        /// </summary>
        [System.Serializable]
        public class SceneStep
        {
            public int BigScene;         // 大关卡
            public int SmallScene;       // 小关卡
            public int[] StepsNum;       // 每次改变之后的步数

            // 构造函数，放到list里面读取
            public SceneStep(string[] ss)
            {
                int num = ss.Length;
                // Every field after the first two becomes a threshold, so "1-2-8-12" gives big 1,
                // small 2 and thresholds {8, 12}.
                this.StepsNum = new int[num - 2];
                this.BigScene = int.Parse(ss[0]);
                this.SmallScene = int.Parse(ss[1]);
                for (int i = 0; i < num - 2; ++i)
                {
                    this.StepsNum[i] = int.Parse(ss[i + 2]);
                }
            }

            /// <summary>
            /// 根据新的步数判断与哪个States接近。返回数组中的索引
            /// </summary>
            public int GetIndex(int step)
            {
                // Stays at StepsNum.Length when no threshold reaches the step count.
                int index = StepsNum.Length;
                for (int i = 0; i < StepsNum.Length; i++)
                {
                    if (StepsNum[i] >= step)
                    {
                        index = i;
                        break;
                    }
                }
                return index;
            }
        }
    }
}
