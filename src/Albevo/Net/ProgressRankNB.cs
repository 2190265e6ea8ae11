/*
 * Requests the player's overall progress rank by device identifier, and shows the rank, a
 * percentile and the local achievement total.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Albevo.Net
{
    [Serializable]
    public class ProgressRankInfo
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
                // The result is 1 for first place and 0 for last place, clamped to 0..1. For
                // example, rank 3 of 5 gives 1 - 2 / 4 = 0.5, and a count of 0 or 1 gives 1.
                return Mathf.Clamp(all_count <= 1 ? 1 : 1f - (rank - 1) * 1f / (all_count - 1), 0, 1);
            }
        }
    }

    public class ProgressRankNB : NetBehaviour
    {

        protected override string minUrl
        {
            get
            {
                return "progress/rank";
            }
        }
        [SerializeField] ProgressRankInfo data;
        [SerializeField] int checkpoint;
        [SerializeField] Text rankText;
        [SerializeField] Text rankPercentText;
        [SerializeField] Text achievementText;
        public override Type DataType
        {
            get
            {
                return typeof(ProgressRankInfo);
            }
        }

        protected override WWWForm GetWWWForm()
        {

            WWWForm form = new WWWForm();
            form.AddField("user_id", SystemInfo.deviceUniqueIdentifier);
            return form;
        }

        protected override void OnFeedback(object dataObj)
        {
            if (dataObj == null)
                return;
            data = dataObj as ProgressRankInfo;
            Debug.LogFormat("resultData = {0}", data);
            UpdateText();
        }

        private void UpdateText()
        {
            // A rank below 1 is shown as 1; the percentile uses the "P" format, so 0.5 appears as
            // a percentage.
            rankText.text = Mathf.Max(1, data.rank).ToString();
            rankPercentText.text = string.Format("{0:P}", data.RankBitPercent);
            achievementText.text = GetUserAchievement().ToString();
        }

        [ContextMenu("Post")]
        void ChildPost()
        {
            this.Post();
        }
    }
}
