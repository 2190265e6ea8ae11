/*
 * Estimates how many steps turn one layout into another, for scoring rotation results. GetValue
 * ignores cells lit in both layouts. It then greedily pairs each cell lit only in the current
 * layout with a cell lit only in the target, using the TransferLayouts reachable-in-k-steps table.
 * It tries one step first, then two, up to MaxTransferStep.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Albevo.AI
{
    public class ValueGetter
    {
        /// <summary>
        /// <para> 计算值的核心思想：</para>
        /// <para>1.找到与某一层之间最少可以多少步的方法，（存储方法）</para>
        /// <para>2.找到某一次改变格子后，离目标最近的，进行这步改变</para>
        /// <para>3.更改层与层之间关系</para>
        /// <para>根据以上，需要如下存储：</para>
        /// <para>
        /// 层之间的关系矩阵：例：A,B两层
        /// </para>
        /// <para>最近的一层，例：B,C两层</para>
        /// <para>B层与C中，其中和B相同的部分去掉（单独存储），剩余状态（存入总表，以备查询，更改）（0）</para>
        /// </summary>
        public static OneLayout CurTargetLayout = 0;




        public static int GetValue(OneLayout curLayout, OneLayout targetLayout)
        {
            if (curLayout == targetLayout)
            {
                return 0;
            }

            // For example, current 0110 and target 0011 differ in 0101, so the sources become 0100
            // and the cells still to reach become 0001.
            OneLayout targetXorcurLayout = curLayout ^ targetLayout;       //找到不同的部分
            curLayout = targetXorcurLayout & curLayout;
            OneLayout needSolveLayout = targetXorcurLayout & targetLayout;

            int result = 0;

            List<OneLayout[]> arr = TransferLayouts.GetTransferLayouts(curLayout);


            int step = 1;
            while (step < GlobalVariable.MaxTransferStep + 1)
            {
                bool deleted = false;
                int leastLeft1 = int.MaxValue;
                int leastLeft1Index = -1;
                OneLayout leastLeft1Layout = (OneLayout)0;
                // At the current step, the first source that reaches exactly one needed cell is
                // matched outright and adds step to the result. Otherwise the source reaching the
                // fewest needed cells is remembered.
                for (int i = 0; i < arr.Count; i++)
                {
                    OneLayout comLayout = arr[i][step] & needSolveLayout;
                    int count1 = OneLayoutFunction.Count1(comLayout);
                    if (count1 == 1)
                    {
                        arr.RemoveAt(i);
                        result += step;
                        needSolveLayout ^= comLayout;
                        deleted = true;

                        break;
                    }
                    else if (count1 != 0)
                    {
                        if (leastLeft1 > count1)
                        {
                            leastLeft1 = count1;
                            leastLeft1Index = i;
                            leastLeft1Layout = comLayout;
                        }
                    }
                }
                if (arr.Count <= 0)
                {
                    break;
                }
                // Without an exact match, the remembered source is charged step and claims the
                // lowest of its reachable needed cells. Only when no source reaches any needed
                // cell does step grow, so several matches can happen at one step.
                if (!deleted)
                {
                    if (leastLeft1Index != -1)
                    {
                        result += step;
                        arr.RemoveAt(leastLeft1Index);
                        //leastLeft1是1的最低位，这样就是需要计算的结果（除去该状态可以达到的），有了这个值就可以向上递归了
                        long needSolveIndex = (long)leastLeft1Layout;
                        needSolveIndex &= ~(needSolveIndex - 1);

                        needSolveLayout ^= (OneLayout)needSolveIndex;
                        if (arr.Count <= 0)
                        {
                            break;
                        }
                    }
                    else
                    {
                        step++;
                    }
                }
            }
            // Sources still unmatched after MaxTransferStep add nothing, and needed cells left
            // over add nothing either.
            return result;
        }
    }
}
