/*
 * Runs the AllSteps board search and defines the types it is built on. MinStepThread repeats a
 * search on a background thread and writes the resulting path to a text file under a shared lock.
 * RCIndex, OneStep and SpecialNodes hold board cells, single rotations and the set of special
 * nodes with its rotation, ordering, matching and cost estimate. MinStep runs the same search
 * inside Unity frames, replays the found path on a Sixangles board one mouse click at a time, and
 * draws the grid in OnGUI.
 */
using UnityEngine;
using System;
using System.Threading;

namespace Albevo
{
    #region 线程实例化问题

    /// <summary>
    /// Runs one search at a time on its own thread; IsFinish stays false from StartNewScene until
    /// Calculate has written its result.
    /// </summary>
    [Serializable]
    public class MinStepThread
    {
        private string nextSceneName;
        private string regionTxt;
        private string targetTxt;
        private int nodesLen;
        private Thread thread;
        private int minValueNum;
        private int MaxCount;
        private int MaxFrame;
        private string SavePath;

        private bool isFinish = true;
        public bool IsFinish { get { return isFinish; } }
        /// <summary>
        /// Reports Aborted when no thread has been started yet.
        /// </summary>
        public ThreadState TState { get { return thread != null ? thread.ThreadState : ThreadState.Aborted; } }

        public void StartNewScene(string setNextSceneName, string setRegionTxt, string setTargetTxt, 
            int setNodesLen, int setMinValueNum, string setSavePath, int setMaxCount = 10000, int setMaxFrame = 1000)
        {
            // An earlier search still running on this instance is aborted and waited for before
            // being replaced, so it neither reads the fields set below nor sets isFinish after
            // they are.
            StopThread();
            thread?.Join();

            nextSceneName = setNextSceneName;
            regionTxt = setRegionTxt;
            targetTxt = setTargetTxt;
            nodesLen = setNodesLen;
            minValueNum = setMinValueNum;
            MaxCount = setMaxCount;
            MaxFrame = setMaxFrame;
            SavePath = setSavePath;

            // Cleared before the thread starts, so a caller polling IsFinish does not hand this
            // instance another scene while the search runs.
            isFinish = false;

            thread = new Thread(new ThreadStart(Calculate));
            thread.Start();
        }

        public void StopThread()
        {
            // Tests the Aborted bit so a thread already aborted is not aborted again.
            if (thread != null && (thread.ThreadState & ThreadState.Aborted) == 0)
                thread.Abort();
        }

        /// <summary>
        /// Builds the board from the stored texts and steps AllSteps until the nodes match the
        /// target or MaxCount * MaxFrame steps have run, then records the path.
        /// </summary>
        private void Calculate()
        {
            SixangleData sixData = new SixangleData(regionTxt, targetTxt, minValueNum, nodesLen);
            AllSteps allSteps = new AllSteps(sixData);

            int TotalFrame = 0, countInFrame = 0;
            while (!allSteps.CurNodes.Match(sixData.TargetNodes))
            {
                allSteps.NextStep();
                // countInFrame wraps every MaxCount steps and TotalFrame counts the wraps. With
                // MaxCount 10000 and MaxFrame 1000 the loop stops after ten million steps, and the
                // reported count is then exactly that product.
                if (++countInFrame >= MaxCount)
                {
                    countInFrame = 0;
                    if (++TotalFrame >= MaxFrame) break;
                }
            }

            // The line reads "next-depth-count-{(r,c,X)...}", where X is the first letter of the
            // RevolveStyle name, e.g. "4-3-2-57-{(2,2,C)(3,2,O)}". A search stopped by the cap
            // writes whatever path it stood on.
            string content = nextSceneName + "-" + allSteps.CurDepth + "-" + (TotalFrame * MaxCount + countInFrame);
            content += "-{";
            foreach (var record in allSteps.Steps)
            {
                OneStep os = record.CurOneStep;
                content += "(" + os.R + "," + os.C + "," + os.RS.ToString()[0] + ")";
            }
            content += "}";

            string filePath = SavePath + minValueNum + ".txt";
            // Every worker writes to the same file per minValueNum, so the write is serialised on
            // the lock shared through RunMinStep.
            lock (RunMinStep.locker)
            {
                DataSaver.String2Txt(content, filePath);
            }

            allSteps.Steps.Clear();
            // Set last, after the file is written, so the instance is reused only once its result
            // is saved.
            isFinish = true;
        }

    }

    #endregion

    #region 三种基本物体类

    /// <summary>
    /// A mutable (row, column) cell; rotations change it in place.
    /// </summary>
    [Serializable]
    public class RCIndex
    {
        public int R, C;

        public RCIndex(int setR, int setC)
        {
            R = setR;
            C = setC;
        }

        public RCIndex(RCIndex oldRC)// 复制构造函数
        {
            R = oldRC.R;
            C = oldRC.C;
        }

        /// <summary>
        /// Row-major order: a higher row wins, then a higher column.
        /// </summary>
        public bool LargerThan(RCIndex target)
        {
            return R > target.R || (R == target.R && C > target.C);
        }

        /// <summary>
        /// Moves the cell one place around the six-cell ring of center when it is a neighbour;
        /// other cells, center included, stay put. Clockwise maps (dR,dC) to (dC, dC-dR), giving
        /// (0,1) -&gt; (1,1) -&gt; (1,0) -&gt; (0,-1) -&gt; (-1,-1) -&gt; (-1,0) -&gt; (0,1).
        /// Anticlockwise maps (dR,dC) to (dR-dC, dR), the inverse, and Opposite negates both.
        /// </summary>
        public void RevolveArround(OneStep center)
        {
            if (SixangleData.IsArround(R, C, center.R, center.C))
            {
                int deltaR = R - center.R, deltaC = C - center.C;

                // 旋转后的相对场景
                switch (center.RS)
                {
                    case RevolveStyle.Clockwise:
                        // deltaC is updated first, and the next line adds deltaR back to recover
                        // the old deltaC.
                        deltaC -= deltaR;
                        deltaR = deltaC + deltaR;
                        break;
                    case RevolveStyle.Anticlockwise:
                        deltaR -= deltaC;
                        deltaC = deltaR + deltaC;
                        break;
                    case RevolveStyle.Opposite:
                        deltaR = -deltaR;
                        deltaC = -deltaC;
                        break;
                    default:
                        break;
                }

                R = center.R + deltaR;
                C = center.C + deltaC;
            }
        }

    }

    [Serializable]
    public class OneStep
    {
        public int R, C; // 以R,C为中心点，顺时针或逆时针转一次
        public RevolveStyle RS;

        public OneStep(int setR, int setC, RevolveStyle setRS)
        {
            R = setR;
            C = setC;
            RS = setRS;
        }
    }

    #endregion

    #region 数据结构

    /// <summary>
    /// Fixed-length array wrapper; Init replaces the storage with a new array of the given length.
    /// </summary>
    public class Array<T>
    {
        public T[] Arr;

        public Array(int len)
        {
            Arr = new T[len];
        }

        public T this[int index]
        {
            get { return Arr[index]; }
            set { Arr[index] = value; }
        }

        public int Length { get { return Arr.Length; } }

        public void Init(int len)
        {
            Arr = new T[len];
        }

    }

    public class Matrix<T>
    {
        public int RowLen, ColLen;
        public Array<T>[] Mat;

        public Matrix(int setR, int setC)
        {
            RowLen = setR;// 不存储第0和第N行 和 第0和第N列，只做计算
            ColLen = setC;
            Mat = new Array<T>[RowLen];
            for (int i = 0; i < RowLen; i++)
            {
                Mat[i] = new Array<T>(ColLen);
            }
        }

        public Array<T> this[int index]
        {
            get { return Mat[index]; }
            set { Mat[index] = value; }
        }

    }

    /// <summary>
    /// The positions of the special nodes. Match compares them as a set, so Sort and Match reorder
    /// the array freely.
    /// </summary>
    [Serializable]
    public class SpecialNodes
    {
        [SerializeField]
        private RCIndex[] curNodes;

        public SpecialNodes(SpecialNodes copyFrom)// 深度拷贝
        {
            int len = copyFrom.curNodes.Length;
            curNodes = new RCIndex[len];
            for (int i = 0; i < len; i++)
            {
                curNodes[i] = new RCIndex(copyFrom.curNodes[i]);
            }
        }

        public SpecialNodes() { }

        public RCIndex[] CurNodes { get { return curNodes; } set { curNodes = value; } }
        public RCIndex this[int index] { get { return CurNodes[index]; } set { CurNodes[index] = value; } }
        public int Lenght { get { return curNodes.Length; } }

        /// <summary>
        /// Sorts in place into ascending row-major order with bubble passes, each pass carrying the
        /// largest remaining cell to the end.
        /// </summary>
        public void Sort()
        {
            RCIndex temp;
            int curLength = Lenght;
            int i, j;
            bool ok = true;
            for (; curLength > 0; curLength--)// 自顶向下的冒泡排序算法【确定后序一定大于前序】
            {
                i = 0;
                for (j = 1; j < curLength; j++)
                {
                    if (this[i].LargerThan(this[j]))
                    {
                        ok = false;
                        temp = this[i];
                        this[i] = this[j];
                        this[j] = temp;
                    }
                    i++;
                }
                if (ok) break;
            }
        }

        /// <summary>
        /// Both arrays are sorted in place, so the target's order changes too, then compared cell
        /// by cell over this array's length.
        /// </summary>
        public bool Match(SpecialNodes targetNodes)
        {
            Sort();targetNodes.Sort();// 前序一定小于后序
            int len = Lenght;
            for (int i = 0; i < len; i++)
            {
                if (this[i].R != targetNodes[i].R || this[i].C != targetNodes[i].C)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Estimates the distance to the target as a greedy assignment over the table cost from
        /// every node to every target cell: each round takes the cheapest remaining pair, adds its
        /// cost and removes that row and column. For costs [[1,3],[2,5]] it takes 1 at (0,0),
        /// leaves [5] and returns 6.
        /// </summary>
        public int GetValueTo(SpecialNodes targetNodes)
        {
            int len = Lenght;
            int[,] twoDimSteps = new int[len, len];// [i,j],从CurNodes 到 解 来计算[Min_i(j)][Min_j(i)]

            // 初始化数据
            for (int i = 0; i < len; i++)
            {
                for (int j = 0; j < len; j++)
                {
                    twoDimSteps[i, j] = StepOf121.GetStepOf(curNodes[i].R, curNodes[i].C, targetNodes[j].R, targetNodes[j].C);
                }
            }

            int ret = 0;

            // 将实际问题转化为数据计算问题
            {
                int minI = 0, minJ = 0, curJ = 0; int maxRowNum = 0;
                int minValue = int.MaxValue;
                for (int i = 0; i < len; i++)
                {
                    minI = minJ = 0; maxRowNum = 0;// 一开始是从未处理最小值开始的 - 碰到一样需要往大取，但0取大不会影响结果
                    minValue = int.MaxValue;
                    for (int oldI = 0; oldI < len - i; oldI++)
                    {
                        for (curJ = 0; curJ < len - i; curJ++)
                        {
                            // A new strict minimum resets the tie score, so the equality check
                            // just below records this cell. Among later equal cells, the one whose
                            // row sum plus column sum is larger replaces it.
                            if (minValue > twoDimSteps[oldI, curJ])
                            {
                                minValue = twoDimSteps[oldI, curJ];
                                minI = oldI;minJ = curJ; maxRowNum = 0;
                            }
                            if (minValue == twoDimSteps[oldI, curJ])
                            {
                                int temp = 0;
                                for (int oldJ = 0; oldJ < len - i; oldJ++)
                                {
                                    temp += twoDimSteps[oldJ, curJ];
                                    temp += twoDimSteps[oldI, oldJ];
                                }
                                temp -= twoDimSteps[oldI, curJ];// 因为第一个1被计算了两次
                                if (temp > maxRowNum)
                                {
                                    minI = oldI; minJ = curJ; maxRowNum = temp;
                                }
                            }
                        }
                    }

                    // 从最后一行拿数据放在当前行，并清0
                    int lastRow = len - 1 - i;
                    // Copies the last active row over row minI and the last active column over
                    // column minJ, so the active block shrinks from the bottom-right and the
                    // chosen pair drops out.
                    for (int j = 0; j < len - i; j++)
                    {
                        twoDimSteps[minI, j] = twoDimSteps[lastRow, j];
                        twoDimSteps[j, minJ] = twoDimSteps[j, lastRow];
                    }
                    twoDimSteps[minI, minJ] = twoDimSteps[lastRow, lastRow];

                    ret += minValue;
                }
            }

            return ret;
        }

        public void RevolveArround(OneStep center)
        {
            foreach (var node in CurNodes)
            {
                node.RevolveArround(center);
            }
        }

        /// <summary>
        /// Applies the inverse rotation. It restores the nodes exactly right after RevolveArround,
        /// because a rotation keeps ring cells on the same ring.
        /// </summary>
        public void Undo(OneStep center)
        {
            RevolveStyle newRevolveStyle;
            if (center.RS == RevolveStyle.Clockwise)
            {
                newRevolveStyle = RevolveStyle.Anticlockwise;
            }
            else if (center.RS == RevolveStyle.Anticlockwise)
            {
                newRevolveStyle = RevolveStyle.Clockwise;
            }
            else// center.RS == RevolveStyle.Opposite - 做两次相反的效果等同于第一次
            {
                newRevolveStyle = center.RS;
            }
            RevolveArround(new OneStep(center.R, center.C, newRevolveStyle));
        }

    }

    #endregion

    public class MinStep : MonoBehaviour
    {
        public const string DirPath = "Scenes/";

        #region 采用数据运算方式的属性和方法

        [SerializeField]
        private SixangleData sixData;
        [SerializeField]
        private AllSteps allSteps;
        [SerializeField]
        private string regionFile = "1-1";
        [SerializeField]
        private string finishFile = "1-2";

        [SerializeField]
        private int countInFrame;
        [SerializeField]
        private int NextPreFrame = 100;
        [SerializeField]
        private int TotalFrame;

        [SerializeField]
        private int MinValueNumber = 5;

        [SerializeField]
        private bool isFinish = false;// 是否求解完毕（非当前场景）

        #endregion

        #region 基本功能的属性和方法

        [SerializeField]
        private Sixangles six;

        #endregion

        [SerializeField]
        private float xDis = 30, yDis = 30, xCenter = 100, yCenter = 100;
        private int curDepth = 0;

        void Awake()
        {
            six.txtName = regionFile;
        }

        /// <summary>
        /// Re-enabling restarts the search from the region file, since sixData and allSteps are
        /// rebuilt.
        /// </summary>
        void OnEnable()
        {
            six.txtName = regionFile;
            sixData = new SixangleData(DirPath + regionFile, DirPath + finishFile, MinValueNumber);
            allSteps = new AllSteps(sixData);

            TotalFrame = 0;
            isFinish = false;
            curDepth = 0;
        }

        void Update()
        {
            if (!isFinish)// 计算阶段
            {
                countInFrame = 0;
                TotalFrame++;

                // Runs at most NextPreFrame steps per frame. The logged count adds every step of
                // earlier frames to the ones taken in this frame.
                while (countInFrame++ < NextPreFrame)
                {
                    allSteps.NextStep();
                    if (allSteps.CurNodes.Match(sixData.TargetNodes))
                    {
                        Debug.Log("Steps : " + allSteps.CurMaxStep);
                        Debug.Log("NextCount : " + ((TotalFrame - 1) * NextPreFrame + countInFrame));
                        isFinish = true;
                        return;
                    }
                }
            }
            else// 动画展示阶段
            {
                // Each click plays the next recorded rotation, only once the board has finished
                // the previous one, and clicks do nothing after the last level of Steps.
                if (Input.GetMouseButtonDown(0) && six.IsFinishRotate && curDepth < allSteps.Steps.Count)
                {
                    var curOS = allSteps.Steps[curDepth].CurOneStep;
                    six.rotateSA(curOS.R, curOS.C, RS2SRS(curOS.RS), false);
                    curDepth++;
                }
            }
        }

        /// <summary>
        /// Maps the search's rotation directions to the board's; any other value gives NOTHING.
        /// </summary>
        private Sixangles.RotateStyle RS2SRS(RevolveStyle rs)
        {
            switch (rs)
            {
                case RevolveStyle.Clockwise:
                    return Sixangles.RotateStyle.RIGHT;
                case RevolveStyle.Anticlockwise:
                    return Sixangles.RotateStyle.LEFT;
                case RevolveStyle.Opposite:
                    return Sixangles.RotateStyle.OPPOSITE;
                default:
                    break;
            }
            return Sixangles.RotateStyle.NOTHING;
        }

        #region GUI会话

        /// <summary>
        /// Draws every board cell as a button, shifting each row left by half of yDis, and tints
        /// cells holding a special node red. Unlike GetIndexArround, border cells are included.
        /// </summary>
        void OnGUI()
        {
            int rowLen = sixData.RowLen, colLen = sixData.ColLen;

            for (int i = 0; i < rowLen; i++)
                {
                    int halfJ = i - rowLen / 2;
                    int colEnd = halfJ >= 0 ? colLen + rowLen/2 : colLen + rowLen / 2 + halfJ;
                    for (int j = halfJ > 0 ? halfJ : 0; j < colEnd; j++)
                    {
                        Rect rect = new Rect(xCenter + j * xDis - i * yDis * 0.5f, yCenter
                            + i * yDis * 0.866f, xDis * 0.75f, yDis * 0.75f);
                        GUI.color = Color.white;

                        foreach (var special in allSteps.CurNodes.CurNodes)
                        {
                            if (special.R == i && special.C == j)
                            {
                                GUI.color = Color.red;
                                break;
                            }
                        }

                        GUI.Button(rect, string.Empty);
                    }
                }
        }

        #endregion
    }
}
