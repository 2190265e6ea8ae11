/*
 * Requests the player's rank on one checkpoint, sending the device identifier and checkpoint
 * number, and shows the rank, percentile, local best step and level name. The checkpoint starts as
 * the current scene on enable and can be stepped with NextCheckpoint and PreCheckpoint, each of
 * which reposts. Replies are cached per checkpoint, and only the reply to the latest request is
 * used.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Albevo.Net
{
    [Serializable]
    public class SceneRankInfo
    {
        public int all_count;
        public int rank;
        public override string ToString()
        {
            return string.Format("(all_count = {0}, rank = {1})", all_count, rank);
        }

        public float RankBitPercent
        {
            get
            {
                return Mathf.Clamp(all_count <= 1 ? 1 : 1f - (rank - 1) * 1f / (all_count - 1), 0, 1);
            }
        }
    }

    public class SceneRankNB : NetBehaviour
    {
        protected override string minUrl
        {
            get
            {
                return "checkpoint/rank";
            }
        }
        [SerializeField] SceneRankInfo data;
        [SerializeField] int checkpoint;
        [SerializeField] Text rankText;
        [SerializeField] Text rankPercentText;
        [SerializeField] Text stepText;
        [SerializeField] Text sceneText;
        public override Type DataType
        {
            get
            {
                return typeof(SceneRankInfo);
            }
        }

        protected override string KeyName
        {
            get
            {
                // The checkpoint is appended so each level's reply has its own PlayerPrefs entry.
                return base.KeyName + checkpoint.ToString();
            }
        }

        public int Checkpoint
        {
            get
            {
                return checkpoint;
            }

            set
            {
                checkpoint = value;
            }
        }

        protected override void OnEnable()
        {
            // Set before base.OnEnable posts, so the first request is for the scene now loaded.
            checkpoint = ScenesData.GetSceneIndex();
            base.OnEnable();
        }
        protected override bool TakesLatestReplyOnly { get { return true; } }

        protected override WWWForm GetWWWForm()
        {

            WWWForm form = new WWWForm();
            form.AddField("user_id", SystemInfo.deviceUniqueIdentifier);
            form.AddField("checkpoint", checkpoint);
            return form;
        }

        protected override void OnFeedback(object dataObj)
        {
            if (dataObj == null)
            {
                // With no data, rank 0 shows "???", the percentile shows 0, and the locally stored
                // step is still displayed.
                UpdateText(0, 0, GameDataManager.Data.GetLevelStep(checkpoint));
                return;
            }
            data = dataObj as SceneRankInfo;
            Debug.LogFormat("resultData = {0}", data);
            UpdateText(Mathf.Max(1, data.rank), data.RankBitPercent, GameDataManager.Data.GetLevelStep(checkpoint));
        }

        private void UpdateText(int rank, float rankPercent, int step)
        {
            // Each text field may be left unassigned; only the assigned ones are written.
            if (rankText != null)
            {
                if (rank > 0)
                {
                    rankText.text = rank.ToString();
                }
                else
                {
                    rankText.text = "???";
                }
            }
            if (rankPercentText != null)
            {
                rankPercentText.text = string.Format("{0:P}", rankPercent);
            }
            if (stepText != null)
            {
                if (step > 0)
                {
                    stepText.text = step.ToString();
                }
                else
                {
                    stepText.text = "???";
                }
            }
            UpdateSceneText();
        }
        void UpdateSceneText()
        {
            if (sceneText != null)
            {
                // The big-scene part is written as Roman numerals, while the small-scene part
                // stays a plain number.
                sceneText.text = string.Format("{0}-{1}", MyMathf.ToRomanNumerals(checkpoint / ScenesData.BigSceneRate), checkpoint % ScenesData.BigSceneRate);
            }
        }

        [ContextMenu("Post")]
        void ChildPost()
        {
            Post();
        }

        public void NextCheckpoint()
        {
            // The label updates at once; the rank fields keep their old values until the new reply
            // arrives.
            checkpoint = ScenesData.GetNextScene(checkpoint);
            UpdateSceneText();
            Post();
        }

        public void PreCheckpoint()
        {
            checkpoint = ScenesData.GetPreScene(checkpoint);
            UpdateSceneText();
            Post();
        }
    }
}
