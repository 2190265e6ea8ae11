/*
 * Searches for a sequence of moves that turns one sphere layout, a bit set held in OneLayout, into
 * a target layout, and uses those moves to drive the in-game AI hints. MinStepCalculator has two
 * searches. One is an exact depth-first search over all moves. The other is a heuristic lookahead
 * that scores each first move by the lowest layoutValue reachable within a few moves, treating a
 * value of 0 as a hit. MinStepShower makes one board move per call, either replaying a stored or
 * computed plan or picking among the best-scored moves. TipsCardController keeps a saved count of
 * hint cards, bought with achievement points, and spends one to unlock the AI for the scene
 * through MinStepTeacher.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
namespace Albevo.AI
{
    /// <summary>
    /// 计算魔方最小步数(用于AI模式)
    /// </summary>
    public class MinStepCalculator
    {
        /// <summary>
        /// Start and goal of the search; every exact or heuristic path is checked against
        /// targetLayout with ==.
        /// </summary>
        OneLayout curLayout;
        OneLayout targetLayout;
        /// <summary>
        /// 迭代快速深度
        /// </summary>
        public static int allCalDepth = 3;//最外层为3

        public MinStepCalculator(OneLayout p_curLayout, OneLayout p_targetLayout)
        {
            this.curLayout = p_curLayout;
            this.targetLayout = p_targetLayout;
            // The goal is also written to the shared ValueGetter.CurTargetLayout; MinStepShower
            // writes the same field itself before calling the static GetMinStepRevolve directly.
            ValueGetter.CurTargetLayout = p_targetLayout;
        }

        /// <summary>
        /// 装饰函数，快速迭代步数
        /// </summary>
        /// <param name="depth"></param>
        /// <returns></returns>
        public List<RevolveInfo> GetMinStepResult_Fast(int depth)
        {
            // Looks ahead allCalDepth moves from curLayout. If a zero-valued layout lies inside
            // that horizon, it switches to the exact search for the matching path length.
            // Otherwise it follows each tied best first move through up to depth further rounds of
            // lookahead.
            int minValue;
            List<RevolveInfo> regionInfos = GetMinStepRevolve(allCalDepth, curLayout, out minValue);
            if (minValue <= 0)//若已经达到底线，即最小步数转动就可完成
            {
                // The exact search only accepts paths of exactly this many moves. With allCalDepth
                // 3, a zero at the first level gives minValue -3 and length 1, at the second level
                // -2 and length 2, and at the third level -1 and length 3.
                return GetMinStepResult(allCalDepth + minValue + 1);
            }
            else//否则，按照理论深度继续迭代
            {
                // Tied moves are tried in list order, and the first branch that yields a path is
                // returned without comparing it with later branches.
                foreach (var item in regionInfos)
                {
                    var stepList = GetMinStepResult_Fast(item, depth - 1);
                    if (stepList != null)
                    {
                        // Paths are built with the last move first, so one reverse here puts them
                        // in playing order starting from curLayout.
                        stepList.Reverse();
                        return stepList;
                    }
                }
                return null;
            }
        }
        /// <summary>
        /// One level of the heuristic descent below a chosen move. It returns the path from that
        /// move onward in last-move-first order, or null when depth runs out without reaching the
        /// target.
        /// </summary>
        List<RevolveInfo> GetMinStepResult_Fast(RevolveInfo inputInfo, int depth)
        {
            ///第一步：判断是否到达终点
            //若到达终点，就return当前步
            if (inputInfo.resultLayout == targetLayout)
            {
                List<RevolveInfo> result = new List<RevolveInfo>();
                result.Add(inputInfo);
                return result;
            }
            ///第二步：判断是否到达迭代深度终点
            //若已达到
            if (depth <= 0)//已达到迭代深度终点
            {
                return null;
            }
            int minValue;
            List<RevolveInfo> regionInfos = GetMinStepRevolve(allCalDepth, inputInfo.resultLayout, out minValue);
            if (minValue <= 0)//若已经达到底线，即最小步数转动就可完成
            {
                // A fresh calculator runs the exact search from this intermediate layout toward
                // the same target. Its constructor rewrites ValueGetter.CurTargetLayout with that
                // same target.
                var stepList = new MinStepCalculator(inputInfo.resultLayout,this.targetLayout).GetMinStepResult(allCalDepth + minValue + 1);
                // The exact result comes back in playing order, so it is reversed into
                // last-move-first order before inputInfo is appended. This matches the ordering
                // every caller's own Add expects.
                stepList.Reverse();
                stepList.Add(inputInfo);
                return stepList;
            }
            else
            {
                foreach (var item in regionInfos)
                {
                    var stepList = GetMinStepResult_Fast(item, depth - 1);
                    if (stepList != null)
                    {
                        stepList.Add(inputInfo);
                        return stepList;
                    }
                }
                return null;
            }
        }




        /// <summary>
        /// 获取最小步数结果集合（固定区块值迭代）
        /// </summary>
        /// <param name="depth"></param>
        /// <returns></returns>
        public List<RevolveInfo> GetMinStepResult(int depth)
        {
            // Exhaustive search over all moves from curLayout, using GetRevolveResult with false.
            // It returns the first path found of exactly depth moves that ends on targetLayout, or
            // null. Any depth of 1 or less tests single moves only, because the child call stops
            // at once.
            List<RevolveInfo> totalResult = TransferLayouts.GetRevolveResult(curLayout, false);
            foreach (var item in totalResult)
            {
                // The first move uses up one step of depth, hence depth - 1.
                List<RevolveInfo> stepList = GetMinStepResult(item, depth - 1);
                if (stepList != null)
                {
                    stepList.Reverse();
                    return stepList;
                }
            }
            return null;
        }
        /// <summary>
        /// Recursive step of the exact search. On success the path is built by each level appending
        /// its own move after the deeper ones.
        /// </summary>
        List<RevolveInfo> GetMinStepResult(RevolveInfo inputInfo, int depth)
        {
            ///第一步：判断是否到达迭代深度终点
            //若已达到
            if (depth <= 0)//已达到迭代深度终点
            {
                //若到达终点，就返回当前步，否则返回null
                if (inputInfo.resultLayout == targetLayout)
                {
                    List<RevolveInfo> result = new List<RevolveInfo>();
                    result.Add(inputInfo);
                    return result;
                }
                else
                {
                    return null;
                }
            }
            //否则，继续迭代
            else
            {
                List<RevolveInfo> totalResult = TransferLayouts.GetRevolveResult(inputInfo.resultLayout, false);
                foreach (var item in totalResult)
                {
                    List<RevolveInfo> stepList = GetMinStepResult(item, depth - 1);
                    if (stepList != null)
                    {
                        stepList.Add(inputInfo);
                        return stepList;
                    }
                }
            }

            return null;
        }
        /// <summary>
        /// 快速评价算法
        /// </summary>
        /// <param name="firstLayout"></param>
        /// <returns></returns>
        public static List<RevolveInfo> GetMinStepRevolve(int depth, OneLayout firstLayout, out int minValue)
        {
            // Scores every first move from firstLayout with GetRevolveResult(..., true) and
            // returns all moves tied for the best score. minValue receives that score: a negative
            // number means a zero-valued layout was found, and a positive number is the lowest
            // value seen within the horizon.
            List<RevolveInfo> result = new List<RevolveInfo>();
            List<RevolveInfo> totalResult = TransferLayouts.GetRevolveResult(firstLayout, true);
            minValue = int.MaxValue;
            foreach (var item in totalResult)
            {
                int itemValue = item.layoutValue;
                if (itemValue == 0)
                {
                    // A zero on a first move ends the scan with minValue -depth, the best possible
                    // score, and this move as the only candidate.
                    minValue = -depth;
                    result.Clear();
                    result.Add(item);
                    return result;
                }
                int calValue = GetMinStepRevolve(item, depth - 1);
                // A move's score is the lower of its own value and the best found below it.
                // Because a deeper zero comes back as minus the remaining depth, any zero beats
                // any positive value, and a shallower zero (more negative) beats a deeper one.
                calValue = MyMathf.Min(itemValue, calValue);
                if (minValue > calValue)
                {
                    minValue = calValue;
                    result.Clear();
                    result.Add(item);
                }
                else if (minValue == calValue)
                {
                    // Equal scores are kept together, so callers can choose among ties.
                    result.Add(item);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the best score reachable from inputInfo within depth more moves, using the same
        /// negative-depth convention for zeros.
        /// </summary>
        static int GetMinStepRevolve(RevolveInfo inputInfo, int depth)
        {
            if (depth <= 0)
            {
                // At the horizon, the score is simply the value of the layout reached.
                return inputInfo.layoutValue;
            }
            int minValue = int.MaxValue;
            List<RevolveInfo> totalResult = TransferLayouts.GetRevolveResult(inputInfo.resultLayout, true);
            foreach (var item in totalResult)
            {
                int itemValue = item.layoutValue;
                if (itemValue == 0)
                {
                    // For example, a zero found in the call made with depth 2 returns -2, which
                    // ranks ahead of a zero found with depth 1 (-1).
                    return -depth;
                }
                int calValue = GetMinStepRevolve(item, depth - 1);
                calValue = MyMathf.Min(itemValue, calValue);
                if (minValue > calValue)
                {
                    minValue = calValue;
                }
            }
            return minValue;
        }
    }

    public class MyMathf
    {
        public MyMathf()
        {
        }

        public static int Min(int a, int b)
        {
            // When a and b are equal, b is returned.
            return a >= b ? b : a;
        }


    }

    public class MyRandom
    {
        private static System.Random randomNum = null;

        public MyRandom()
        {
        }

        /// <summary>
        /// Creates one shared generator on first use, seeded with the millisecond part of the
        /// current time (0 to 999). Returns a value from min up to, but not including, max.
        /// </summary>
        public static int Range(int min, int max)
        {
            if (randomNum == null)
            {
                randomNum = new System.Random(System.DateTime.Now.Millisecond);
            }
            return randomNum.Next(min, max);
        }
    }

    /// <summary>
    /// AI模块对玩家提示的公用类
    /// </summary>
    public class MinStepShower : MonoBehaviour
    {
        [SerializeField] Sixangles curLayout;
        [SerializeField] Sixangles targetLayout;
        [SerializeField] int depth = 3;
        [SerializeField, Tooltip("为true时表示如果从0开始使用AI，则按照最优走法走")] bool perfectStart = true;
        /// <summary>
        /// Planned moves still to play, with the next move first; null when no plan is being
        /// followed.
        /// </summary>
        List<RevolveInfo> finishSteps;
        /// <summary>
        /// Layout the last planned move should have produced, and the target in use then, both kept
        /// as long. The plan is replayed only while the board and target still equal these, so any
        /// player move in between forces a fresh search.
        /// </summary>
        private long lastCur;
        private long lastTarget;

        /// <summary>
        /// 使用此方法以实现实时计算
        /// </summary>
        [ContextMenu("Run one step")]
        public void RunOneStep()
        {
            // Runs only when no rotation is in progress; otherwise the call does nothing.
            if (curLayout.IsFinishRotate)
            {
                // The third '-'-separated part of the layout string holds the sphere characters
                // that ToOneLayout reads.
                string layoutStr = curLayout.ToString();
                //得到当前整体布局
                OneLayout curOneLayout = ToOneLayout(layoutStr.Split('-')[2]);
                //得到目标整体布局
                OneLayout targetOneLayout = ToOneLayout(targetLayout.ToString().Split('-')[2]);
                OneLayout finalOneLayout = (OneLayout)this.lastCur;
                OneLayout finalTargetLayout = (OneLayout)this.lastTarget;
                //如果第一次按下AIButton,并且规定以最优方式。
                //step就相当于起始状态。
                if (curLayout.StepsNum == 0 && this.perfectStart)
                {
                    // On an untouched board with perfectStart set, the stored solution for the
                    // current level is loaded and its first move is played.
                    this.finishSteps = ReadMinStep(ScenesData.curBigIndex, ScenesData.curSmallIndex, curOneLayout);
                    //按照记录结果转动。
                    finalOneLayout = GoByFinishSteps();
                }
                else if (finalOneLayout == curOneLayout && finalTargetLayout == targetOneLayout && finishSteps != null && finishSteps.Count > 0)
                {
                    //按照记录结果转动，注意此时的完成的最优方式是在之前已经转动了n步的基础上计算的
                    finalOneLayout = GoByFinishSteps();
                }
                else
                {
                    // The old plan is dropped before a new search starts from the current board.
                    this.finishSteps = null;
                    //无论哪一步都实时计算
                    ValueGetter.CurTargetLayout = targetOneLayout;
                    int minValue;
                    List<RevolveInfo> steps = MinStepCalculator.GetMinStepRevolve(this.depth, curOneLayout, out minValue);
                    // A zero within the lookahead means an exact plan of depth + minValue + 1
                    // moves. For example, with depth 3 a zero two moves ahead gives minValue -2
                    // and a 2-move plan; its first move is played now and the rest are kept.
                    if (minValue <= 0)
                    {
                        finishSteps = new MinStepCalculator(curOneLayout, targetOneLayout).GetMinStepResult(depth + minValue + 1);
                        finalOneLayout = GoByFinishSteps();
                    }
                    else
                    {
                        // With no zero in sight, the tied moves are narrowed by one more lookahead
                        // and one survivor is picked at random. finalOneLayout keeps the previous
                        // lastCur and finishSteps stays null, so the next call searches again.
                        steps = DoMoreStep(steps);
                        var rd = steps[Random.Range(0, steps.Count)];
                        RevolveOperation op = rd.ToRevolveOperation();
                        Rotate(op);
                    }
                }
                finalTargetLayout = targetOneLayout;

                // Recorded so that the next call can tell whether the board and target are still
                // where this plan left them.
                this.lastCur = (long)finalOneLayout;
                this.lastTarget = (long)finalTargetLayout;
            }
        }
        OneLayout GoByFinishSteps()
        {
            // Plays the first planned move, removes it, and returns the layout that move is
            // expected to produce, which RunOneStep stores as lastCur. Needs a non-empty
            // finishSteps.
            RevolveOperation op = finishSteps[0].ToRevolveOperation();
            Rotate(op);
            var res = finishSteps[0].resultLayout;
            finishSteps.RemoveAt(0);
            return res;
        }
        void Rotate(RevolveOperation op)
        {
            AudioData.playAudio("ClickBall");
            curLayout.rotateSA(op.row, op.col, RS2SRS(op.rs), false);
        }

        List<RevolveInfo> DoMoreStep(List<RevolveInfo> regionInfos)
        {
            // Re-scores each candidate by running the full lookahead from its resulting layout,
            // and keeps only those with the lowest score, ties included. In effect this extends
            // the horizon by one move; the move lists returned by those calls are discarded.
            List<RevolveInfo> result = new List<RevolveInfo>();
            int minValue = int.MaxValue;
            foreach (var item in regionInfos)
            {
                int v;
                MinStepCalculator.GetMinStepRevolve(this.depth, item.resultLayout, out v);
                if (minValue > v)
                {
                    minValue = v;
                    result.Clear();
                    result.Add(item);
                }
                else if (minValue == v)
                {
                    result.Add(item);
                }

            }
            return result;
        }

        /// <summary>
        /// 从字符串格式的一个布局转化为整体布局(36位OneLayout)
        /// </summary>
        /// <param name="layoutStr">带‘S’的36个字符，代表一面一个球体布局，‘S’代表有一个球体</param>
        /// <returns></returns>
        public static OneLayout ToOneLayout(string layoutStr)
        {
            // Sets bit i for each 'S' at position i. For example, "S..S" gives bits 0 and 3, which
            // is 9; any other character leaves its bit clear.
            long result = 0;
            for (int i = 0; i < layoutStr.Length; i++)
            {
                if (layoutStr[i] == 'S')
                {
                    result |= 1L << i;
                }
            }
            return (OneLayout)result;
        }

        public static bool IsIndex(int i, int j)
        {
            // Row i allows columns from minJs[i] up to maxJs[i] - 1. So row 0 has 0..3, row 3 has
            // 0..6 and row 6 has 3..6, giving widths 4, 5, 6, 7, 6, 5, 4.
            int[] minJs = new int[] { 0, 0, 0, 0, 1, 2, 3 };
            int[] maxJs = new int[] { 4, 5, 6, 7, 7, 7, 7 };
            if (i >= 0 && i < 7 && j >= minJs[i] && j < maxJs[i])
                return true;
            return false;
        }

        public static Sixangles.RotateStyle RS2SRS(RevolveStyle rs)
        {
            // Any style other than the three listed maps to NOTHING.
            switch (rs)
            {
                case RevolveStyle.Clockwise:
                    return Sixangles.RotateStyle.RIGHT;
                case RevolveStyle.Anticlockwise:
                    return Sixangles.RotateStyle.LEFT;
                case RevolveStyle.Opposite:
                    return Sixangles.RotateStyle.OPPOSITE;
            }
            return Sixangles.RotateStyle.NOTHING;
        }
        /// <summary>
        /// 读取对应关卡的最短解法信息
        /// </summary>
        /// <param name="big"></param>
        /// <param name="small"></param>
        /// <returns></returns>
        public static List<RevolveInfo> ReadMinStep(int big, int small, OneLayout firstLayout)
        {
            //从“MinSteps.text”中读取信息
            TextAsset mtext = Resources.Load<TextAsset>("Steps/MinSteps");
            // Splits the MinSteps text resource into lines, and parses the first line that starts
            // with "big-small". Returns null when no line matches.
            string text = mtext.text;
            string[] list = text.Split('\n');
            string head = string.Format("{0}-{1}", big, small);
            foreach (var item in list)
            {
                if (item.StartsWith(head))
                {
                    // Only the text after the last '-' on the line is parsed, so the brace list
                    // itself cannot contain '-'.
                    int lastDash = item.LastIndexOf('-');
                    return ToInfoList(item.Substring(lastDash + 1), firstLayout);
                }
            }
            return null;
        }

        static List<RevolveInfo> ToInfoList(string infoStr, OneLayout firstLayout)
        {
            // The move list is the text between the first '{' and the last '}'. "{}", or a missing
            // '}', makes endIndex not greater than startIndex and gives null rather than an empty
            // list.
            int startIndex = infoStr.IndexOf('{') + 1;
            int endIndex = infoStr.LastIndexOf('}');
            if (endIndex > startIndex)
            {
                infoStr = infoStr.Substring(startIndex, endIndex - startIndex);
                List<RevolveInfo> result = new List<RevolveInfo>();
                OneLayout lastLayout = firstLayout;
                // Each "digit,digit,letter" triple is applied to the layout left by the previous
                // one, starting from firstLayout. This chains every resultLayout in order.
                foreach (Match item in Regex.Matches(infoStr, @"\d,\d,\w"))
                {
                    RevolveInfo info = ToRevolveInfo(item.ToString(), lastLayout);
                    lastLayout = info.resultLayout;
                    result.Add(info);
                }
                return result;
            }
            return null;
        }

        private static RevolveInfo ToRevolveInfo(string parseStr, OneLayout lastLayout)
        {
            string[] strs = parseStr.Split(',');
            int i = int.Parse(strs[0]);
            int j = int.Parse(strs[1]);
            // The single-digit row and column select one sphere bit at index i * ColumnLenght + j.
            // For example, "2,3,C" sets bit 2 * ColumnLenght + 3, and that bit is the key into
            // revolveAreas.
            OneLayout sphere = (OneLayout)(1L << (i * GlobalVariable.ColumnLenght + j));
            RevolveStyle rs = String2RS(strs[2]);
            RevolveInfo result = new RevolveInfo(rs, sphere, TransferLayouts.RevolveLayout(lastLayout, TransferLayouts.revolveAreas[sphere], rs), false);
            return result;
        }

        private static RevolveStyle String2RS(string str)
        {
            // Any code other than C, A or O logs an error and falls back to Opposite.
            switch (str)
            {
                case "C":
                    return RevolveStyle.Clockwise;
                case "A":
                    return RevolveStyle.Anticlockwise;
                case "O":
                    return RevolveStyle.Opposite;
                default:
                    Debug.LogError("?");
                    return RevolveStyle.Opposite;
            }
        }


    }
    [System.Serializable]
    public class TipsCardControllerData
    {
        /// <summary>
        /// Cards owned, and the achievement points already converted into cards; both are saved
        /// together.
        /// </summary>
        public int tipsCardNum;
        public int achievementUsed;
    }
    public class TipsCardController : MonoBehaviour
    {
        /// <summary>
        /// Cached by the Instance getter, which looks up the scene's TipsCardController the first
        /// time.
        /// </summary>
        static TipsCardController instance;
        const string SavePath = "Data/TCC.ev";
        [SerializeField] MinStepTeacher minStepTeacher;
        TipsCardControllerData data;
        /// <summary>
        /// Starting card count, used only when no save file can be loaded.
        /// </summary>
        [SerializeField] int regionTipsCardNum;
        [SerializeField] Text tipsCardText;
        [SerializeField] Button useTipsCardButton;
        [SerializeField] int maxTipsCardNum = 1000;
        /// <summary>
        /// Achievement points needed per card.
        /// </summary>
        [SerializeField] int achievementRewardRate = 12;
        public static TipsCardController Instance
        {
            get
            {
                return instance != null ? instance : (instance = FindObjectOfType<TipsCardController>());
            }
        }
        public int AchievementModNum
        {
            get
            {
                // Points left over from the total modulo the rate; for example, 30 points at a
                // rate of 12 gives 6.
                return GameDataManager.Data.GetUserAchievement() % AchievementRewardRate;
            }
        }

        public int AchievementRewardRate
        {
            get
            {
                return achievementRewardRate;
            }
        }

        public int TipsCardNum
        {
            get
            {
                return data.tipsCardNum;
            }
            private set
            {
                // The value is clamped to 0..maxTipsCardNum, and the display and save run only if
                // the clamped value differs. For example, at 1000 cards adding 5 clamps back to
                // 1000 and nothing happens.
                if (data.tipsCardNum != value)
                {
                    int v = Mathf.Clamp(value, 0, maxTipsCardNum);
                    if (v != data.tipsCardNum)
                    {
                        data.tipsCardNum = v;
                        ShowTipsCardNumber();
                        Save();
                    }
                }
            }
        }


        private void Awake()
        {
            Load();
            ShowTipsCardNumber();
        }
        void Save()
        {
            DataSaver.EncryptSave(data, SavePath);
        }
        void Load()
        {
            data = DataSaver.DecryptLoad<TipsCardControllerData>(SavePath);
            // With no readable save, the controller starts from regionTipsCardNum cards and no
            // points used.
            if (data == null)
            {
                data = new TipsCardControllerData() { tipsCardNum = regionTipsCardNum, achievementUsed = 0 };
            }
        }
        void ShowTipsCardNumber()
        {
            tipsCardText.text = TipsCardNum.ToString();
            if (TipsCardNum <= 0)
            {
                // With no cards left, the use button's component is turned off.
                useTipsCardButton.enabled = false;
            }
            else
            {
                useTipsCardButton.enabled = true;
            }
        }




        public void AchievementToTipsCard()
        {
            int nowAchievement = GameDataManager.Data.GetUserAchievement();
            // Only whole multiples of the rate are converted. For example, 30 points with 5
            // already used gives 25 / 12 = 2 cards, and achievementUsed becomes 29, so 1 point
            // carries over.
            int addAchievements = nowAchievement - data.achievementUsed;
            int addNum = addAchievements / achievementRewardRate;
            if (addNum > 0)
            {
                data.achievementUsed += addNum * achievementRewardRate;
                // The TipsCardNum setter clamps the count to maxTipsCardNum.
                TipsCardNum += addNum;
                // Saved again here because achievementUsed has changed even when clamping left the
                // card count, and so the setter's own save, untouched.
                Save();
            }
            ShowTipsCardNumber();
        }


        public void UseTipsCard()
        {
            // A card is spent only when one is held; the scene is unlocked before the count drops.
            if (data.tipsCardNum > 0)
            {
                UnlockThisScene();
                TipsCardNum--;
            }
        }

        public void UnlockThisScene()
        {
            minStepTeacher.TagUseAI();
        }

        public void AddTipsCard(int num)
        {
            // Goes through the clamping setter, so a negative num lowers the count but never below
            // 0.
            TipsCardNum += num;
        }

    }

}
