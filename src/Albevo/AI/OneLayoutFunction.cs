/*
 * Bit-counting and bit-index helpers for OneLayout bitboards, masked to Effective so outside cells
 * are ignored.
 */
using UnityEngine;

namespace Albevo.AI
{
    public class OneLayoutFunction
    {
        /// <summary>
        /// 计算有一格的数量
        /// </summary>
        public static int Count1(OneLayout one)
        {
            int count = 0;
            long temp = (long)(one & OneLayout.Effective);
            while (temp != 0)
            {
                // Each pass clears the lowest set bit, e.g. 1100 then 1000 then 0, so the loop
                // runs once per set cell.
                temp &= (temp - 1);
                count++;
            }
            return count;
        }

        /// <summary>
        /// 得到第一个1所在的index
        /// 用于RevolveOperation
        /// </summary>
        public static int Get1Index(OneLayout one)
        {
            int index = -1;
            long temp = (long)(one & OneLayout.Effective);
            while (temp != 0)
            {
                // Shifting until empty yields the highest set bit's index, or -1 when empty; for a
                // one-cell layout that is its only cell.
                temp >>= 1;
                index++;
            }
            return index;
        }
    }
}
