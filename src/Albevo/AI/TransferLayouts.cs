/*
 * Models the board as a bitboard where cell (row, col) is bit row times ColumnLenght plus col, and
 * derives rotation moves on it. A rotation centres on a clickable pivot and moves its six
 * neighbours, found by shifts of 1, 7 and 8 bits, around the ring. GetRevolveResult lists every
 * rotation that changes the layout. A table loaded lazily from a text resource gives, for each
 * single cell, the cells it can reach in each number of steps; ValueGetter uses it for scoring.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Albevo.AI
{
    public class TransferLayouts
    {
        /// <summary>
        /// Null until InitStepTransferLayouts first runs. After that it maps each one-cell source
        /// layout to five layouts, where entry k holds every cell reachable in k steps.
        /// </summary>
        public static Dictionary<OneLayout, OneLayout[]> stepTransferLayouts = null;

        /// <summary>
        /// Initialized before the index tables below, in textual order, so GetRevolveAreas must not
        /// use those tables.
        /// </summary>
        public static Dictionary<OneLayout, OneLayout[]> revolveAreas = GetRevolveAreas();

        /// <summary>
        /// Each table lists six source-to-destination neighbour pairs. Clockwise moves neighbour 0
        /// to 1, 1 to 2, and so on up to 5 to 0; Opposite moves each neighbour to the one three
        /// places on.
        /// </summary>
        public static int[] ClockwiseIndex = new int[] { 0, 1, 1, 2, 2, 3, 3, 4, 4, 5, 5, 0 };
        public static int[] AnitclockwiseIndex = new int[] { 0, 5, 5, 4, 4, 3, 3, 2, 2, 1, 1, 0 };
        public static int[] OppositeIndex = new int[] { 0, 3, 1, 4, 2, 5, 3, 0, 4, 1, 5, 2 };

        public const string FilePath = "TestScenes/one2one";


        public static List<OneLayout[]> GetTransferLayouts(OneLayout inputLayout)
        {
            // Every set cell of inputLayout must appear as a source in the table file, or the
            // dictionary lookup throws.
            InitStepTransferLayouts();
            List<OneLayout[]> layouts = new List<OneLayout[]>();
            long temp = (long)(inputLayout & OneLayout.Effective);
            while (temp != 0)
            {
                long lastBit1 = temp - 1;
                // Isolates the lowest set bit. For temp 10100, temp - 1 is 10011, and its
                // complement ANDed with temp gives 00100; the next line clears that bit, leaving
                // 10000.
                long now1 = temp & ~lastBit1;
                layouts.Add(stepTransferLayouts[(OneLayout)now1]);
                temp &= lastBit1;
            }
            return layouts;
        }

        /// <summary>
        /// 初始化计算用的层与层之间的关系
        /// </summary>
        public static void InitStepTransferLayouts()
        {
            if (stepTransferLayouts == null)
            {
                stepTransferLayouts = new Dictionary<OneLayout, OneLayout[]>();

                // Each line reads sourceRow-sourceCol-targetRow-targetCol-steps. The step count
                // indexes a five-slot array, so it must be 0 to 4, and repeated sources are merged
                // by OR.
                string text = UnityEngine.Resources.Load<UnityEngine.TextAsset>(FilePath).text;
                string[] lines = text.Split('\n');
                foreach (var line in lines)
                {
                    if (string.IsNullOrEmpty(line))
                    {
                        continue;
                    }
                    string[] values = line.Split('-');
                    OneLayout layout1 = (OneLayout)(1L << (int.Parse(values[0]) * GlobalVariable.ColumnLenght + int.Parse(values[1])));
                    OneLayout layout2 = (OneLayout)(1L << (int.Parse(values[2]) * GlobalVariable.ColumnLenght + int.Parse(values[3])));
                    int stepCount = int.Parse(values[4]);
                    if (stepTransferLayouts.ContainsKey(layout1))
                    {
                        OneLayout[] oneStepLayout = stepTransferLayouts[layout1];
                        oneStepLayout[stepCount] |= layout2;
                    }
                    else
                    {
                        OneLayout[] oneStepLayout = new OneLayout[5];
                        oneStepLayout[stepCount] = layout2;

                        stepTransferLayouts.Add(layout1, oneStepLayout);
                    }
                }
            }
        }

        /// <summary>
        /// 获取可以有效旋转、解决的格子
        /// </summary>
        public static OneLayout GetLayoutArround(OneLayout curLayout)
        {
            //经过一个位运算，得到旋转附近的格子
            long rotateArround = 0;
            long canValue = (long)curLayout;
            rotateArround |= canValue >> 8;
            rotateArround |= canValue >> 7;
            rotateArround |= canValue >> 1;
            rotateArround |= canValue << 8;
            rotateArround |= canValue << 7;
            rotateArround |= canValue << 1;

            // The six shifts spread each lit cell onto its neighbours, and masking with CanClick
            // leaves the candidate pivots that touch at least one lit cell.
            return (OneLayout)rotateArround & OneLayout.CanClick;
        }

        public static List<OneLayout> GetDivLayouts(OneLayout inputLayout)
        {
            List<OneLayout> layouts = new List<OneLayout>();
            long temp = (long)(inputLayout & OneLayout.Effective);
            while (temp != 0)
            {
                long lastBit1 = temp - 1;
                long now1 = temp & ~lastBit1;
                layouts.Add((OneLayout)now1);
                temp &= lastBit1;
            }
            return layouts;
        }

        public static List<RevolveInfo> GetRevolveResult(OneLayout curLayout, bool calculateValue = false)
        {
            List<RevolveInfo> results = new List<RevolveInfo>();
            List<OneLayout> list = GetDivLayouts(GetLayoutArround(curLayout));
            foreach (var layout in list)
            {
                OneLayout[] effetiveArea = revolveAreas[layout];
                results.Add(new RevolveInfo(RevolveStyle.Anticlockwise, layout, RevolveLayout(curLayout, effetiveArea, RevolveStyle.Anticlockwise), calculateValue));
                results.Add(new RevolveInfo(RevolveStyle.Clockwise, layout, RevolveLayout(curLayout, effetiveArea, RevolveStyle.Clockwise), calculateValue));
                results.Add(new RevolveInfo(RevolveStyle.Opposite, layout, RevolveLayout(curLayout, effetiveArea, RevolveStyle.Opposite), calculateValue));
            }
            int index = 0;
            // Rotations that leave the layout unchanged are dropped. The index advances only when
            // nothing was removed, because RemoveAt shifts the next entry into place.
            while (index < results.Count)
            {
                if (results[index].resultLayout == curLayout)
                {
                    results.RemoveAt(index);
                    continue;
                }
                index++;
            }
            return results;
        }


        private static Dictionary<OneLayout, OneLayout[]> GetRevolveAreas()
        {
            Dictionary<OneLayout, OneLayout[]> results = new Dictionary<OneLayout, OneLayout[]>();
            List<OneLayout> layouts = GetDivLayouts(OneLayout.CanClick);
            foreach (var item in layouts)
            {
                long temp = (long)item;
                // The order of these six offsets defines the neighbour indices 0 to 5 that the
                // index tables refer to.
                OneLayout[] neighbours = new OneLayout[]
                {
                    (OneLayout)(temp >> 8),
                    (OneLayout)(temp >> 7),
                    (OneLayout)(temp << 1),
                    (OneLayout)(temp << 8),
                    (OneLayout)(temp << 7),
                    (OneLayout)(temp >> 1)
                };
                results.Add(item, neighbours);
            }
            return results;
        }


        public static OneLayout RevolveLayout(OneLayout curLayout, OneLayout[] effetiveArea, RevolveStyle rStyle)
        {
            int[] changeIndex = null;
            switch (rStyle)
            {
                case RevolveStyle.Clockwise:
                    changeIndex = ClockwiseIndex;
                    break;
                case RevolveStyle.Opposite:
                    changeIndex = OppositeIndex;
                    break;
                case RevolveStyle.Anticlockwise:
                    changeIndex = AnitclockwiseIndex;
                    break;
                default:
                    break;
            }

            //使格子亮起的部分
            OneLayout lightOn = (OneLayout)0;
            OneLayout lightOff = OneLayout.Effective;
            // Steps by two to read one source-destination pair per pass, six pairs in all.
            for (int i = 0; i < GlobalVariable.DirMoveLenght; i += 2)
            {
                // A lit source lights its destination; a dark source removes its destination from
                // lightOff. Each table names every destination once, so each XOR clears a distinct
                // bit. For example, clockwise with only neighbour 0 lit: neighbour 1 turns on, and
                // neighbour 0, fed by dark neighbour 5, turns off.
                if ((curLayout & effetiveArea[changeIndex[i]]) != 0)
                {
                    lightOn |= effetiveArea[changeIndex[i + 1]];
                }
                else
                {
                    lightOff ^= effetiveArea[changeIndex[i + 1]];
                }
            }
            // The pivot and cells outside the ring keep their state, but bits outside Effective
            // are dropped by the starting lightOff mask.
            return (curLayout | lightOn) & lightOff;
        }
    }
}
