/*
 * Fetches the ranking for one level from the server and rebuilds a list of RankTopItem rows from
 * the reply. The level number is taken from the current scene on enable and sent as a form field.
 * It is also appended to the storage key, so each level keeps its own saved reply. NextCheckpoint
 * and PreCheckpoint change the level and post again, and each reply replaces the whole list.
 */
using UnityEngine;

namespace Albevo.Net
{
    /// <summary>
    /// 关卡排行榜
    /// </summary>
    public class SceneTopNB : NetBehaviour
    {
        [SerializeField]
        private SceneTopInfo[] data;

        /// <summary>
        /// 关卡
        /// </summary>
        [SerializeField]
        private int checkpoint = 0;

        [SerializeField]
        private RectTransform gridLayoutTran;
        /// <summary>
        /// 排行榜的item的预制件
        /// </summary>
        [SerializeField]
        private RankTopItem rankTopItemPrefab;
        #region 重写
        protected override string minUrl { get { return "checkpoint/top"; } }
        public override System.Type DataType { get { return typeof(SceneTopInfo[]); } }

        protected override string KeyName
        {
            get
            {
                /// 用于区分保存时不同关卡而对应不同的网络存储名
                return base.KeyName + checkpoint;
            }
        }
        public int Checkpoint
        {
            get { return checkpoint; }
            set { checkpoint = value; }
        }
        protected override void OnEnable()
        {
            // This must run before base.OnEnable so that anything the base class does on enable
            // already sees the current scene's level.
            checkpoint = ScenesData.GetSceneIndex();
            base.OnEnable();
        }

        protected override bool TakesLatestReplyOnly { get { return true; } }

        protected override WWWForm GetWWWForm()
        {
            WWWForm form = new WWWForm();
            form.AddField("checkpoint", checkpoint);
            return form;
        }
        #endregion
        protected override void OnFeedback(object dataObj)
        {
            // A null reply empties the list by setting the height to zero and removing every row.
            if (dataObj == null)
            {
                Vector3 sizeDelta = gridLayoutTran.sizeDelta;
                sizeDelta.y = 0;
                gridLayoutTran.sizeDelta = sizeDelta;
                foreach (Transform child in gridLayoutTran)
                {
                    Destroy(child.gameObject);
                }
                return;
            }
            data = dataObj as SceneTopInfo[];
            Debug.LogFormat("resultData = {0}", (object)data);
            UpdateText();
        }

        /// <summary>
        /// 更新text的内容
        /// </summary>
        private void UpdateText()
        {
            Vector3 sizeDelta = gridLayoutTran.sizeDelta;
            // The grid's height is row height times row count, for example 200 × 5 = 1000, so the
            // layout has room for every row.
            sizeDelta.y = rankTopItemPrefab.Height * data.Length;
            gridLayoutTran.sizeDelta = sizeDelta;
            // Unity's Destroy takes effect at the end of the frame, so the old rows are still
            // children while the new ones are being added.
            foreach (Transform child in gridLayoutTran)
            {
                Destroy(child.gameObject);
            }
            for (int i = 0; i < data.Length; i++)
            {
                RankTopItem rankTopItem = Instantiate(rankTopItemPrefab);
                rankTopItem.transform.SetParent(gridLayoutTran);
                SceneTopInfo info = data[i];
                // The order rank, step, minus must match the order of the prefab's Text fields.
                rankTopItem.SetTexts(info.rank, info.step, info.minus);
            }
        }

        [ContextMenu("Post")]
        private void ChildPost()
        {
            Post();
        }
        public void NextCheckpoint()
        {
            // The new level comes from ScenesData and is posted right away; the list is replaced
            // when the reply arrives.
            checkpoint = ScenesData.GetNextScene(checkpoint);
            Post();
        }

        public void PreCheckpoint()
        {
            checkpoint = ScenesData.GetPreScene(checkpoint);
            Post();
        }
    }
}
