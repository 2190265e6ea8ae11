/*
 * Runs the batch search over every consecutive pair of level files from a start level onward,
 * writing each path found to a file named after the candidate count. Each pair goes to exactly one
 * worker: either a coroutine that searches in MaxCount-step slices between frames, or a
 * MinStepThread on a background thread. GotoNextScene advances the shared level cursor after each
 * hand-off and flags the pass done when no level is left. Update then waits for the threads and
 * starts another pass with MinValueNumber one higher, until it reaches MaxValueNumber.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Albevo
{
    public class RunMinStep : MonoBehaviour
    {
        public const string DirPath = "Scenes/";

        /// <summary>
        /// Shared by every MinStepThread so their writes to one output file do not overlap.
        /// </summary>
        public static object locker = new object();
        [SerializeField] private bool isFinishAll;
        [SerializeField] private int curSmallScene;
        private MinStepThread[] threads;
        [SerializeField] private Text InitText, OutputText;
        private int count;
        private Coroutine[] curCor; 

        [SerializeField]
        private string SavePath = "Assets/Resources/Steps/";
        [SerializeField]
        private int MaxCount = 10000;

        [SerializeField]
        private int MaxFrame = 1000;

        [SerializeField]
        private int MinValueNumber = 5;
        [SerializeField]
        private int MaxValueNumber = 5;

        [SerializeField]
        private int curBigScene = 4;
        private int startBigScene, startSmallScene;

        [SerializeField]
        private int ThreadNumber = 4;
        [SerializeField]
        private int corNum = 4;

        private string CurSceneName { get { return curBigScene + "-" + curSmallScene; } }
        private string NextSceneName { get { return curBigScene + "-" + (curSmallScene + 1); } }

        // Use this for initialization
        void Start()
        {
            // InitText is read as "big-small-min-max-maxCount-maxFrame-corNum", and missing
            // trailing fields keep their inspector values. For example, "4-0-5-7" starts at level
            // 4-0 with candidate counts 5 through 7.
            if (InitText.text != string.Empty)
            {
                string[] strs = InitText.text.Split('-');
                int n = strs.Length;
                curBigScene = n >= 1 ? int.Parse(strs[0]) : curBigScene;
                curSmallScene = n >= 2 ? int.Parse(strs[1]) : curSmallScene;
                MinValueNumber = n >= 3 ? int.Parse(strs[2]) : MinValueNumber;
                MaxValueNumber = n >= 4 ? int.Parse(strs[3]) : MaxValueNumber;
                MaxCount = n >= 5 ? int.Parse(strs[4]) : MaxCount;
                MaxFrame = n >= 6 ? int.Parse(strs[5]) : MaxFrame;
                corNum = n >= 7 ? int.Parse(strs[6]) : corNum;
            }
            // The start level is kept so each wider pass begins where the first one did.
            startBigScene = curBigScene;
            startSmallScene = curSmallScene;

            // Threads are created idle with IsFinish true, so the first Update hands each one a
            // level pair. The StepOf121 table is loaded just below on the main thread, so the
            // worker threads find it already filled.
            threads = new MinStepThread[ThreadNumber];
            for (int i = 0; i < ThreadNumber; i++)
            {
                threads[i] = new MinStepThread();
            }

            // 先初始化steps
            StepOf121.InitStepOf121();
            curCor = new Coroutine[corNum];
        }

        // Update is called once per frame
        void Update()
        {
            #region thread Running
            if (isFinishAll)
            {
                bool ok = true;
                foreach (var threadOn in threads)
                {
                    ok = ok && threadOn.IsFinish;
                }
                if (!ok) return;
                // When every thread is done, the pass is repeated from the first level with a
                // wider candidate count.
                if (MinValueNumber >= MaxValueNumber) return;

                MinValueNumber++;
                isFinishAll = false;
                curBigScene = startBigScene;
                curSmallScene = startSmallScene;
                return;
            }

            // 将 下一个场景的 - IEnumerator :: 匿名线程 - 异步耗时操作 计算步数
            for (int i = 0; i < corNum; i++)
            {
                // A null slot means no coroutine runs in it. The isFinishAll check stops hand-outs
                // once GotoNextScene has passed the last level in the middle of this loop.
                if (curCor[i] == null && !isFinishAll)
                {
                    curCor[i] = StartCoroutine(Calculate(CurSceneName, NextSceneName, MinValueNumber, i));
                    GotoNextScene();
                    OutputText.text = NextSceneName + "-" + MinValueNumber + "-" + MaxValueNumber;
                }
            }
            foreach (var threadOn in threads)
            {
                if (threadOn.IsFinish && !isFinishAll)
                {
                    Debug.Log(count += 1);
                    TextAsset regionFile;
                    TextAsset targetFile;
                    regionFile = Resources.Load<TextAsset>(DirPath + CurSceneName);
                    targetFile = Resources.Load<TextAsset>(DirPath + NextSceneName);

                    // The node count is the big scene number of the source level, e.g. 4 for
                    // "4-2".
                    int nodesLen = int.Parse(CurSceneName.Split('-')[0]);
                    threadOn.StartNewScene(NextSceneName, regionFile.text, targetFile.text,
                        nodesLen, MinValueNumber, SavePath, MaxCount, MaxFrame);
                    GotoNextScene();
                }
            }
            #endregion

        }

        /// <summary>
        /// A coroutine form of MinStepThread.Calculate that runs on the main thread and yields a
        /// frame after every MaxCount steps. Here MaxFrame caps the depth limit CurMaxStep rather
        /// than the number of slices.
        /// </summary>
        private IEnumerator Calculate(string curScene, string nextScene, int minValueNum, int corIndex)
        {
            SixangleData sixData = new SixangleData(DirPath + curScene, DirPath + nextScene, minValueNum);
            AllSteps allSteps = new AllSteps(sixData);

            int TotalFrame = 0;
            int countInFrame = 0;
            {
                    while (!allSteps.CurNodes.Match(sixData.TargetNodes))
                    {
                        allSteps.NextStep();
                        if (++countInFrame >= MaxCount)
                        {
                        TotalFrame++;
                        countInFrame = 0;
                        if (allSteps.CurMaxStep >= MaxFrame) break;
                        else yield return null;
                    }
                    }

            }

            // Written in the same "next-depth-count-{...}" form as the thread output, to the same
            // file for this candidate count.
            string content = nextScene + "-" + allSteps.CurDepth + "-" + (TotalFrame * MaxCount + countInFrame);
            content += "-{";
                foreach (var record in allSteps.Steps)
                {
                    OneStep os = record.CurOneStep;
                    content += "(" + os.R + "," + os.C + "," + os.RS.ToString()[0] + ")";
                }
            content += "}";

            string filePath = SavePath + minValueNum + ".txt";
            DataSaver.String2Txt(content, filePath);

            // Freeing the slot lets Update start a new coroutine in it. It waits a frame first, so a
            // search that ends before its first yield is not overwritten by StartCoroutine's handle.
            yield return null;
            curCor[corIndex] = null;
        }

        /// <summary>
        /// Moves the cursor one level on: from (4-2, 4-3) to (4-3, 4-4) when 4-4 exists, otherwise
        /// to (5-0, 5-1).
        /// </summary>
        private void GotoNextScene()
        {
            curSmallScene++;
            TextAsset nextOne = Resources.Load<TextAsset>(DirPath + NextSceneName);
            // When there is no next level in this big scene, it moves to the next big scene; when
            // that big scene has no level 1 to search for either, every level is done.
            if (nextOne == null)
            {
                curBigScene++;
                curSmallScene = 0;
                TextAsset curOne = Resources.Load<TextAsset>(DirPath + NextSceneName);
                if (curOne == null)
                {
                    isFinishAll = true;
                }

            }
        }

        /// <summary>
        /// Stops the coroutine searches and aborts every worker thread, so none keeps running after
        /// the component is gone.
        /// </summary>
        void OnDestroy()
        {
            StopAllCoroutines();
            foreach (var threadOn in threads)
            {
                threadOn.StopThread();
            }
        }

        public void SetActiveTrue()
        {
            // Re-enabling lets Update resume handing out levels.
            enabled = true;
        }

        public void QuitGame()
        {
            // Destroying the component triggers OnDestroy, which stops the searches before the
            // application quits.
            Destroy(this);
            Application.Quit();
        }
    }
}
