/*
 * Parses a hexagonal board and its goal layout from text, then searches for a sequence of
 * rotations that carries the special nodes onto the goal cells. SixangleData reads both layouts,
 * lists candidate rotations around the current nodes and keeps only the best-scored ones. AllSteps
 * walks those candidates as an iterative-deepening depth-first search, and StepOf121 supplies the
 * per-node cost table that the scoring relies on. AllSteps shares its SpecialNodes object with
 * SixangleData.Nodes, so each candidate is scored against the live search position and undone
 * before the next one.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

namespace Albevo
{
    #region 数据结构

    [Serializable]
    public class SixangleData // 数据文件读取处理类
    {
        public int RowLen, ColLen;// 当前场景的行列数
        public int MinValueNumber = 5;
        public SpecialNodes Nodes = new SpecialNodes();
        public SpecialNodes TargetNodes = new SpecialNodes();

        public SixangleData(string regionPath, string targetPath, int setMinValueNumber)
        {
            MinValueNumber = setMinValueNumber;

            TextAsset regionFile = Resources.Load<TextAsset>(regionPath);
            TextAsset targetFile = Resources.Load<TextAsset>(targetPath);

            string[] regionPaths = regionPath.Split('/');

            // The node count comes from the file name: a regionPath ending in "4-2" gives 4, the
            // text before its first '-'.
            String2Sixangle(regionFile.text, targetFile.text, this, int.Parse(regionPaths[regionPaths.Length-1].Split('-')[0]));
        }

        // 线程中的数据处理 - 不需要通过文件读取
        public SixangleData(string regionTxt, string targetTxt, int setMinValueNumber, int nodesLen)
        {
            MinValueNumber = setMinValueNumber;

            String2Sixangle(regionTxt, targetTxt, this, nodesLen);
        }

        /// <summary>
        /// Each text reads "rows-cols-cells". The cell string is walked row by row, each row ColLen
        /// + RowLen/2 characters wide, and every 'S' becomes a node at its (row, column). Both
        /// texts share one position counter, so they need the same layout, and neither may hold
        /// more 'S' cells than nodesLen.
        /// </summary>
        public static void String2Sixangle(string str, string targetStr, SixangleData sd, int nodesLen)
        {
            // 读入文件内容到二级行列索引坐标中
            string[] firstRow = str.Split('-');
            string remainder = firstRow[2];
            string[] firstTargetRow = targetStr.Split('-');
            string remainderTarget = firstTargetRow[2];

            sd.RowLen = int.Parse(firstRow[0]);
            sd.ColLen = int.Parse(firstRow[1]);
            sd.Nodes.CurNodes = new RCIndex[nodesLen];
            sd.TargetNodes.CurNodes = new RCIndex[nodesLen];
            int position = 0;
            int nodesP = 0, targetP = 0;
            for (int i = 0; i < sd.RowLen; i++)
            {
                for (int j = 0; j < sd.ColLen + sd.RowLen / 2; j++)
                {
                    if (remainder[position] == 'S')
                    {
                        sd.Nodes[nodesP] = new RCIndex(i, j);
                        nodesP++;
                    }
                    if (remainderTarget[position] == 'S')
                    {
                        sd.TargetNodes[targetP] = new RCIndex(i, j);
                        targetP++;
                    }
                    position++;
                }
            }
        }

        /// <summary>
        /// Lists three rotations (clockwise, anticlockwise, opposite) for each interior cell next
        /// to at least one current node, then trims the list by score.
        /// </summary>
        public List<OneStep> GetIndexArround(RCIndex[] centerIndex)
        {
            List<OneStep> oneStep = new List<OneStep>();
            for (int i = 1; i < RowLen - 1; i++)
            {
                int halfJ = i - RowLen / 2;
                // Rows above the middle end early and rows below start later, and the +1 and -1
                // drop the border cells. With RowLen 5 and ColLen 3, row 1 yields columns 1..2,
                // row 2 yields 1..3 and row 3 yields 2..3.
                int colEnd = halfJ >= 0 ? ColLen + RowLen / 2 : ColLen + RowLen / 2 + halfJ;
                for (int j = (halfJ > 0 ? halfJ : 0) + 1; j < colEnd - 1; j++)
                {
                    // 与任一特殊点相邻的中心点可以旋转
                    foreach (var center in centerIndex)
                    {
                        if (IsArround(i, j, center.R, center.C))
                        {
                            oneStep.Add(new OneStep(i, j, RevolveStyle.Clockwise));
                            oneStep.Add(new OneStep(i, j, RevolveStyle.Anticlockwise));
                            oneStep.Add(new OneStep(i, j, RevolveStyle.Opposite));
                            // The break keeps a centre that touches several nodes from being
                            // listed more than once.
                            break;
                        }
                    }
                }
            }

            return RemoveBigValue(oneStep);
        }

        /// <summary>
        /// Scores each rotation by applying it to Nodes, measuring GetValueTo against the target
        /// and undoing it, then returns steps in ascending score. Ties are taken whole, so more
        /// than MinValueNumber can come back: with MinValueNumber 5, three steps tied at the lowest
        /// score and three at the next give six.
        /// </summary>
        private List<OneStep> RemoveBigValue(List<OneStep> indexArround)
        {
            int len = indexArround.Count;
            if (len <= MinValueNumber)// 小于等于最小需求数时不执行操作
            {
                return indexArround;
            }

            int[] scores = new int[len];
            List<OneStep> ret = new List<OneStep>();

            for (int i = 0; i < len; i++)
            {
                Nodes.RevolveArround(indexArround[i]);
                scores[i] = Nodes.GetValueTo(TargetNodes);
                Nodes.Undo(indexArround[i]);
            }

            // 选择前N个最小的，这样做法的补充将导致：当第一个解无解时，执行第二层，拿第二个最小值与除第一个最小值的选择器中拿数据，直到有解，最终得出是解的最小值，【并保持不增加搜索量】
            for (int curCount = 0; curCount < MinValueNumber; )
            {
                int min = Mathf.Min(scores);
                for (int oldIndex = 0; oldIndex < len; oldIndex++)
                {
                    if (min == scores[oldIndex])
                    {
                        ret.Add(indexArround[oldIndex]);
                        scores[oldIndex] = int.MaxValue;// 防止最小值相同时，会重复获取该最小值的检测
                        curCount++;
                    }
                }
            }

            return ret;

        }

        /// <summary>
        /// True only for the six neighbours in these skewed coordinates: (0,1), (0,-1), (1,0),
        /// (1,1), (-1,0) and (-1,-1) relative to the centre. The centre itself gives false.
        /// </summary>
        public static bool IsArround(int r, int c, int centerR, int centerC)
        {
            int dR = r - centerR, dC = c - centerC;
            if ( dR == 0 && (dC == 1 || dC == -1) // 左右行
                || (dR == 1 || dR == -1) && (dR == dC || dC == 0))// [0,-1],[-1,-1]或[1,0],[0,1] 其他情况均false.
            {
                return true;
            }
            else
            {
                return false;
            }
        }

    }

    /// <summary>
    /// One level of the search: the candidate rotations at that depth and the index of the one
    /// currently applied.
    /// </summary>
    [Serializable]
    public class StepRecord
    {
        public int CurIndex;
        public List<OneStep> OperationSteps;// 考虑到从小到大遍历，则存储该参考数值的操作方法

        public StepRecord(List<OneStep> setSteps)
        {
            OperationSteps = setSteps;
        }

        public OneStep CurOneStep { get { return OperationSteps[CurIndex]; } }
    }

    /// <summary>
    /// Keeps CurNodes equal to the start layout with every level's CurOneStep applied in order, so
    /// the current path is read straight off Steps.
    /// </summary>
    [Serializable]
    public class AllSteps
    {
        public SixangleData RegionSData;// 区域数据
        public SpecialNodes CurNodes;// 当前场景的特殊点位
        public List<StepRecord> Steps = new List<StepRecord>();// 步骤记录数组
        /// <summary>
        /// Depth limit of the iterative deepening; it grows by one each time every branch at the
        /// current limit has been tried.
        /// </summary>
        public int CurMaxStep = 1;// 当前存储步骤数

        public AllSteps(SixangleData regionSD)
        {
            RegionSData = regionSD;
            CurNodes = regionSD.Nodes;
            StepRecord newSR = new StepRecord(regionSD.GetIndexArround(regionSD.Nodes.CurNodes));
            Steps.Add(newSR);

            // The first candidate is applied at once, so the search starts one step deep.
            CurNodes.RevolveArround(newSR.CurOneStep);
        }

        public int CurDepth { get { return Steps.Count; } }// 获取当前树的深度，区分0和max值
        public StepRecord this[int index] { get { return Steps[index]; } set { Steps[index] = value; } }

        public void NextStep()
        {
            // Below the limit it descends, building a fresh level from the current nodes and
            // applying its first entry; at the limit it moves sideways.
            if (CurDepth < CurMaxStep)// 深度优先
            {
                StepRecord newSR = new StepRecord(RegionSData.GetIndexArround(CurNodes.CurNodes));
                Steps.Add(newSR);

                CurNodes.RevolveArround(newSR.CurOneStep);
            }
            else// 宽度优先
            {
                PrepareForNext();
            }
        }

        /// <summary>
        /// Undoes the deepest step and applies its next sibling. An exhausted level is popped and
        /// its parent advanced recursively; an exhausted root raises the limit and restarts at
        /// index 0. With a limit of 1 and three root steps, successive calls apply 1 and 2 after
        /// the constructor's 0, then raise the limit to 2 and reapply 0.
        /// </summary>
        public void PrepareForNext()
        {
            int lastIndex = CurDepth - 1;
            StepRecord lastSR = Steps[lastIndex];
            CurNodes.Undo(lastSR.CurOneStep);
            lastSR.CurIndex++;
            if (lastSR.CurIndex >= lastSR.OperationSteps.Count)// 完成数组
            {
                if (lastIndex <= 0)// 完成本MaxStep
                {
                    CurMaxStep++;
                    lastSR.CurIndex = 0;
                    CurNodes.RevolveArround(lastSR.CurOneStep);
                }
                else// 退到上一次
                {
                    Steps[lastIndex].OperationSteps.Clear();
                    Steps.RemoveAt(lastIndex);// 到上一层抛弃一条分支

                    PrepareForNext();
                }
            }
            else// 未完成数组
            {
                CurNodes.RevolveArround(lastSR.CurOneStep);
            }
        }

    }

    [Serializable]
    public class StepOf121
    {
        public const string FilePath = "TestScenes/one2one";
        /// <summary>
        /// A 7x7x7x7 table indexed by two (row, column) pairs, loaded once from FilePath. Each text
        /// line is "r1-c1-r2-c2-value", and every coordinate must lie in 0..6.
        /// </summary>
        public static int[,,,] steps = null;

        public static int GetStepOf(int r1, int c1, int r2, int c2)
        {
            InitStepOf121();
            return steps[r1, c1, r2, c2];
        }

        // 从文件读取数据到存储空间中
        public static void InitStepOf121()
        {
            if (steps == null)
            {
                steps = new int[7, 7, 7, 7];
                TextAsset thisTA = Resources.Load<TextAsset>(FilePath);
                string[] thisStr = thisTA.text.Split('\n');
                string[] curStr;
                foreach (var strOn in thisStr)
                {
                    curStr = strOn.Split('-');
                    steps[int.Parse(curStr[0]), int.Parse(curStr[1]), int.Parse(curStr[2]), int.Parse(curStr[3])] = int.Parse(curStr[4]);
                }
            }
        }

    }
    #endregion

}
