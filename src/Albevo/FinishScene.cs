/*
 * Scores a finished level by its step count and reports the result. Awake loads a text resource of
 * per-level step thresholds into a list of SceneStep records. Each time the object is enabled, it
 * saves progress, picks a star rating, stores it and shows the matching star sprite, then posts
 * data and a delayed ranking request. A level solved with AI help skips the rating and gets the
 * first image, with no step record stored. The rating comes from the first threshold at or above
 * the player's step count, which DecideStar turns into stars.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Albevo;
using Albevo.AI;
using Albevo.Net;

namespace Albevo
{
    namespace Data
    {
        /// <summary>
        /// 完成场景之后，根据完成的步数生成奖杯，星星。
        /// </summary>
        public class FinishScene : MonoBehaviour
        {
            private const string StepsPath = "Steps/Steps";

            [SerializeField]
            private Sixangles curLayout;
            [SerializeField]
            private Image starLevel;
            [SerializeField]
            private SendDataNB sendDataNB;

            [SerializeField]
            private SceneRankNB sceneRankNB;

            private List<SceneStep> stepList = new List<SceneStep>(); //step data list
            // 星星图片地址
            private string[] starImagesPath = { @"StarLevel/LevelNull", @"StarLevel/Level3", @"StarLevel/Level2", @"StarLevel/Level1" };

            /// <summary>
            /// Read live from the layout, so it holds the moves made by the time the finish screen
            /// is enabled.
            /// </summary>
            private int FinishStep
            {
                get { return curLayout.StepsNum; }
            }

            private void Awake()
            {
                ReadStepsFromTxt();
            }

            private void OnEnable()
            {
                UpdateValue();
                sendDataNB.Post();
                TalkingData.OnSceneFinish(ScenesData.GetSceneIndex());
                // Invoke looks Post up by name on the rank component and runs it one second later.
                sceneRankNB.Invoke("Post", 1);
            }

            /// <summary>
            /// 根据步数统计星星多少。
            /// </summary>
            private void UpdateValue()
            {
                GameProgress.Instance.SaveProgress(ScenesData.GetSceneIndex());
                // An AI-assisted finish stores no step or star and clears the flag, so the next
                // finish is scored normally.
                if (MinStepTeacher.UseAi)
                {
                    starLevel.sprite = Resources.Load<Sprite>(starImagesPath[0]);
                    MinStepTeacher.UseAi = false;
                    return;
                }
                // 判断步数等于几星级
                int curStep = FinishStep;
                int big = ScenesData.curBigIndex;
                int small = ScenesData.curSmallIndex;
                int star = CheckSceneStar(big, small, curStep); 
                // 保存数据
                GameDataManager.SetSceneStep(ScenesData.GetSceneIndex(), curStep, star);
                // 显示图片
                starLevel.sprite = Resources.Load<Sprite>(starImagesPath[star]);
            }

            /// <summary>
            /// 每次读取 step 文件。
            /// </summary>
            private void ReadStepsFromTxt()
            {
                // 读取文件
                TextAsset steps = Resources.Load(StepsPath) as TextAsset;
                // Each line is split on '-' into big level, small level and then the thresholds;
                // SceneStep does the parsing.
                string[] lines = steps.text.Split('\n');
                // 解析步数
                foreach (string line in lines)
                {
                    string[] ss = line.Split('-');
                    SceneStep sceneStep = new SceneStep(ss);
                    // 放到 step 列表中
                    stepList.Add(sceneStep);
                }
            }

            /// <summary>
            /// 根据大关卡小关卡获取算法比较接近的局面数组
            /// </summary>
            private int[] GetStepsNum(int big, int small)
            {
                foreach (var ss in stepList)
                {
                    if (ss.BigScene == big && ss.SmallScene == small)
                        return ss.StepsNum;
                }
                // Returns null when no record matches the level.
                return null;
            }

            /// <summary>
            /// 判断比第几个Steps更接近
            /// </summary>
            /// <param name="big">大关卡</param>
            /// <param name="small">小关卡</param>
            /// <param name="newStep">新的步数</param>
            private int CheckSceneStar(int big, int small, int newStep)
            {
                int[] states = GetStepsNum(big, small);
                // Starts at the array length, which stands for a step count above every threshold.
                // With thresholds {10, 14, 20}: 9 steps gives index 0 and 3 stars, 12 gives index
                // 1 and 2 stars, and 25 gives index 3 and 1 star.
                int index = states.Length;
                // 使第一个比新的大的局面更接近
                for (int i = 0; i < states.Length; i++)
                {
                    if (states[i] >= newStep)
                    {
                        index = i;
                        break;
                    }
                }
                return DecideStar(index);
            }

            /// <summary>
            /// Maps the threshold index to stars: 0 gives 3, 1 gives 2, 2 to 4 give 1, and anything
            /// else gives 0. The result also indexes starImagesPath, whose four entries cover 0 to
            /// 3.
            /// </summary>
            public static int DecideStar(int index)
            {
                // 判断与新数字最接近的一个
                int star = 0;
                switch (index)
                {
                    case 0:
                        star = 3;
                        break;
                    case 1:
                        star = 2;
                        break;
                    case 2:
                        star = 1;
                        break;
                    case 3:
                        star = 1;
                        break;
                    case 4:
                        star = 1;
                        break;
                    default:
                        star = 0;
                        break;
                }
                return star;
            }
        }
    }
}
