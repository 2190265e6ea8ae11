/*
 * Uploads the player's progress to the server as encrypted JSON, sending only what changed since
 * the last confirmed upload. DataNeedSend holds achievement, progress and a map from scene number
 * to best step count. SendDataNB reads the last sent record from PlayerPrefs, builds a new
 * DataNeedSend with only improved scenes, and after a reply merges that into the sent record and
 * saves it. GetWWWForm has to run before OnFeedback, because it sets both records that OnFeedback
 * merges. DataNeedSend also works the other way, writing downloaded values into local game data.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Albevo.Net
{
    [System.Serializable]
    public class DataNeedSend
    {
        /// <summary>
        /// 成就的值
        /// </summary>
        public int achievement;
        public string user_id;
        public int progress;
        /// <summary>
        /// 保存每关最小步数
        /// </summary>
        public Dictionary<string, int> data;

        /// <summary>
        /// Builds the upload from current local data, adding a scene only if its step count is
        /// positive and was never sent or beats the sent value; a null previous record sends every
        /// played scene.
        /// </summary>
        public DataNeedSend(DataNeedSend dataHasSend)
        {
            achievement = NetBehaviour.GetUserAchievement();
            user_id = NetBehaviour.GetUserID();
            data = new Dictionary<string, int>();
            progress = GameProgress.SceneIndex;
            int[] everyLevelStep = GameDataManager.data.everyLevelStep;
            for (int i = 0; i < everyLevelStep.Length; i++)
            {
                int step = everyLevelStep[i];
                if (step > 0)
                {
                    // With twelve levels per chapter, index 13 gives chapter 2 and level 2, and
                    // the key is chapter times ScenesData.BigSceneRate plus level.
                    int chapter = i / 12 + 1;
                    int level = i % 12 + 1;
                    string sceneString = (chapter * ScenesData.BigSceneRate + level).ToString();
                    if (dataHasSend == null || !dataHasSend.data.ContainsKey(sceneString) || dataHasSend.data[sceneString] > step)
                    {
                        data.Add(sceneString, step);
                    }
                }
            }
        }

        public DataNeedSend()
        {
        }

        /// <summary>
        /// A fresh record for a device that has never uploaded, keyed by the device's unique
        /// identifier and holding no scenes.
        /// </summary>
        public static DataNeedSend Empty
        {
            get
            {
                return new DataNeedSend
                {
                    achievement = 0,
                    user_id = SystemInfo.deviceUniqueIdentifier,
                    progress = 0,
                    data = new Dictionary<string, int>()
                };
            }
        }

        /// <summary>
        /// Merges by keeping the larger achievement and progress and the smaller step count per
        /// scene, so the record only improves: stored 9 and new 7 keeps 7, while stored 5 and new 8
        /// keeps 5.
        /// </summary>
        public void CombineWith(DataNeedSend newData)
        {
            if (achievement < newData.achievement)
            {
                achievement = newData.achievement;
            }
            if (progress < newData.progress)
            {
                progress = newData.progress;
            }

            Dictionary<string, int> newDataDic = newData.data;
            foreach (var key in newDataDic.Keys)
            {
                if (data.ContainsKey(key))
                {
                    if (data[key] > newDataDic[key])
                    {
                        data[key] = newDataDic[key];
                    }
                }
                else
                {
                    data.Add(key, newDataDic[key]);
                }
            }
        }

        public override string ToString()
        {
            return DataSaver.ToJson(this);
        }

        /// <summary>
        /// 改变本地的数据。
        /// </summary>
        public void ChangeGameData()
        {
            // 改变进度
            GameProgress.Instance.SaveProgress(progress);


            // 改变数据
            foreach (var item in data)
            {
                // Keys are scene numbers written as text, in the same chapter-and-level form the
                // constructor builds.
                int index = int.Parse(item.Key);
                GameDataManager.SetSceneStep(index, item.Value);
            }
        }
    }
    /// <summary>
    /// 发送游戏运行数据
    /// </summary>
    public class SendDataNB : NetBehaviour
    {
        private DataNeedSend dataHasSend;
        private DataNeedSend dataNeedSend;
        protected override string minUrl { get { return "user/upload"; } }
        public override System.Type DataType { get { return null; } }

        protected override void OnEnable()
        {
            // Invoke with zero delay runs Post on a later update instead of inside OnEnable.
            Invoke("Post", 0);
        }


        protected override WWWForm GetWWWForm()
        {
            // The sent record is stored encrypted under the component's key with this suffix, and
            // OnFeedback rewrites it.
            string keyName = KeyName + "_HasSend";
            if (PlayerPrefs.HasKey(keyName))
            {
                string code = PackerWWW.Decrypt(PlayerPrefs.GetString(keyName));
                dataHasSend = DataSaver.FromJson<DataNeedSend>(code);
            }
            else
            {
                dataHasSend = DataNeedSend.Empty;
            }
            dataNeedSend = new DataNeedSend(dataHasSend);
            Debug.Log("dataNeedSend" + dataNeedSend);

            WWWForm form = new WWWForm();
            string json = DataSaver.ToJson(dataNeedSend);
            string encodeResult = PackerWWW.Encrypt(json);
            form.AddField("data", encodeResult);
            return form;
        }
        /// <summary>
        /// Only the server's reply marks the data as sent; the cached one is for the rank screens.
        /// </summary>
        protected override void FeedbackFunc(WWW www)
        {
            if (GetDataFromWWW(www) != null)
                base.FeedbackFunc(www);
        }

        protected override void OnFeedback(object dataObj)
        {
            // dataHasSend becomes the merge of what was sent before and what was sent now, so the
            // next upload leaves these scenes out unless they improve.
            dataHasSend.CombineWith(dataNeedSend);
            string keyName = KeyName + "_HasSend";
            PlayerPrefs.SetString(keyName, PackerWWW.Encrypt(DataSaver.ToJson(dataHasSend)));
            PlayerPrefs.Save();
            if (dataObj == null)
            {
                return;
            }
            Debug.Log("dataObj = " + dataObj);
        }

        [ContextMenu("Post")]
        private void ChildPost()
        {
            Post();
        }
    }
}
