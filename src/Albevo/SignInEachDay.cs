/*
 * Runs a seven-day sign-in reward: each day the player can open one card and receives hint cards,
 * with a larger reward on the last day and on the first two days of the very first cycle. Progress
 * is kept in SignData and saved encrypted to a file. Awake loads it, resets it after a full cycle,
 * then lays out one card per day showing past rewards, today's unknown card, future cards and the
 * final card. OpenCard grants the reward, records it and replaces today's card with the reward
 * image. The component destroys its object on the very first run and when today has already been
 * signed.
 */
using UnityEngine;
using UnityEngine.UI;
using Albevo;
using Albevo.AI;

namespace Albevo
{
    public class SignInEachDay : MonoBehaviour
    {
        /// <summary>
        /// 玩家有没有玩过的保存键名
        /// </summary>
        private const string IsFirstKeyName = "SignIn_IsFirstPlayGame";
        /// <summary>
        /// 玩家是否有玩过这个游戏。
        /// </summary>
        private static bool IsFirstPlayGame
        {
            get
            {
                if (PlayerPrefs.HasKey(IsFirstKeyName))
                {
                    // A missing key counts as first play; once the first run has stored 0, this
                    // returns false.
                    return PlayerPrefs.GetInt(IsFirstKeyName) != 0;
                }
                return true;
            }
            set
            {
                PlayerPrefs.SetInt(IsFirstKeyName, value ? 1 : 0);
            }
        }
        [SerializeField]
        private GameObject[] imgGots;
        [SerializeField]
        private GameObject imgTodayUnknown;
        [SerializeField]
        private GameObject imgFutureUnknown;
        [SerializeField]
        private GameObject imgEnd;
        [SerializeField]
        [Tooltip("同时也是父物体")]
        private Transform firstPos;
        [SerializeField]
        private GameObject signInMenu;
        [SerializeField]
        private Button buttonOpen;
        [SerializeField]
        private Button buttonAfterOpen;
        [SerializeField]
        private Text stepGotText;
        [SerializeField]
        private MinStepTeacher teacher;

        public const string SavePath = "Data/SD.ev";
        private int Period { get { return SignData.Period; } }
        [SerializeField]
        private SignData signData;

        [SerializeField]
        private float xDis = 10;
        private int today;
        private GameObject todayObj;

        [System.Serializable]
        public class SignData
        {
            public const int Period = 7;
            public bool isFirstSignIn;
            public int firstDay;
            public int lastDay;
            public int daysSigned;
            public int[] stepsGot;

            public void Init()
            {
                isFirstSignIn = true;
                firstDay = TimeShower.GetDay();
                // lastDay starts one day before the first day, so the player can sign in on that
                // first day.
                lastDay = firstDay - 1;
                daysSigned = 0;
                stepsGot = new int[Period];
            }

            /// <summary>
            /// 添加信息。
            /// </summary>
            /// <param name="today">今天的天数。</param>
            /// <param name="stepGot">获取的提示数。</param>
            public void AddInfo(int today, int stepGot)
            {
                lastDay = today;
                // daysSigned is the index of the next slot, so stepsGot fills in order and holds
                // at most Period entries.
                stepsGot[daysSigned] = stepGot;
                daysSigned++;
            }

            /// <summary>
            /// 获得下一天，玩家应得的提示数量
            /// </summary>
            public int GetNextDayStep()
            {
                int ret = 0;
                // The reward depends on days already signed: 6 gives 3 on the seventh day, 0 or 1
                // in the first cycle gives 2, and anything else gives 1.
                if (daysSigned == Period - 1)
                {
                    ret = 3;
                }
                else if (isFirstSignIn && daysSigned <= 1)
                {
                    ret = 2;
                }
                else
                {
                    return 1;
                }
                return ret;
            }
        }
        private void Awake()
        {
            LoadData();
            SetLayout();
        }
        [ContextMenu("Save")]
        public void SaveData()
        {
            DataSaver.EncryptSave(signData, SavePath);
        }
        [ContextMenu("Load")]
        public void LoadData()
        {
            if (DataSaver.ExistsFile(SavePath))
            {
                signData = DataSaver.DecryptLoad<SignData>(SavePath);
            }
            else
            {
                // Init writes into the serialized instance, so a missing file starts a new cycle
                // and saves it immediately.
                signData.Init();
                SaveData();
            }
            today = TimeShower.GetDay();
            // 如果已经签满一个周期，并且今天还没有签到，就重置。
            if (signData.daysSigned >= Period && signData.lastDay < today)
            {
                signData.Init();
                // Cycles after a reset are not the first one, so the bonus of two hints on the
                // first days is given only once.
                signData.isFirstSignIn = false;
                SaveData();
            }
        }
        [ContextMenu("Clear Data")]
        private void ClearData()
        {
            DataSaver.DeleteFile(SavePath);
        }

        /// <summary>
        /// 打开签到界面。
        /// </summary>
        [ContextMenu("Set Layout")]
        private void SetLayout()
        {
            if (IsFirstPlayGame)
            {
                Destroy(gameObject);
                IsFirstPlayGame = false;
            }
            if (signData.lastDay >= today)
            {
                Destroy(gameObject);
            }
            // 今天已经签到过了。
            int preSignedCount = (signData.lastDay == today) ? signData.daysSigned - 1 : signData.daysSigned;
            for (int i = 0; i < Period; i++)
            {
                GameObject go = null;
                if (i == preSignedCount)
                {
                    //  今天的问号图片
                    go = InstCard(i, imgTodayUnknown);
                    todayObj = go;
                }
                else if (i < preSignedCount)
                {
                    // 以前签到过的。得到这天得到的奖励的种类
                    int oldType = signData.stepsGot[i];
                    // Rewards range from 1 to 3, so reward r uses imgGots[r - 1].
                    go = InstCard(i, imgGots[oldType - 1]);
                }
                else if (i == Period - 1)
                {
                    // 最后一天
                    go = InstCard(i, imgEnd);
                }
                else
                {
                    // 未来
                    go = InstCard(i, imgFutureUnknown);
                }
            }
        }
        private GameObject InstCard(int i, GameObject prefab)
        {
            // Cards sit in a row, spaced xDis apart along x from firstPos, and are parented under
            // it.
            GameObject go = Instantiate(prefab, firstPos.position + new Vector3(xDis * i, 0), firstPos.rotation, firstPos);
            go.SetActive(true);
            return go;
        }
        public void OpenCard()
        {
            int addStepNum = signData.GetNextDayStep();
            Debug.LogFormat("You get {0}!", addStepNum);
            TipsCardController.Instance.AddTipsCard(addStepNum);
            TalkingData.Reward(addStepNum, "SignIn");
            // The reward is recorded and saved before the display changes, so AfterOpen reads the
            // value just stored at daysSigned - 1.
            signData.AddInfo(today, addStepNum);
            SaveData();
            AfterOpen();
        }
        private void AfterOpen()
        {
            int oldType = signData.stepsGot[signData.daysSigned - 1];
            // 最后显示得到的奖励图片
            if (oldType > 0)
            {
                // The count label appears only for rewards above one.
                if (oldType > 1)
                {
                    stepGotText.text = "x " + oldType.ToString();
                }
                GameObject go = Instantiate(imgGots[oldType - 1], todayObj.transform.position, todayObj.transform.rotation, firstPos);
                go.SetActive(true);
            }
            Destroy(todayObj);
            Destroy(buttonOpen.gameObject);
            buttonAfterOpen.gameObject.SetActive(true);
        }
    }
}
