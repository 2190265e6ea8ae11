/*
 * Requests the top progress list as strings of packed integers, and rebuilds the ranking grid with
 * one RankTopItem per entry, decoding each entry into a checkpoint and a step count.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Albevo.Net
{
    public class ProgressTopNB : NetBehaviour
    {
        protected override string minUrl
        {
            get
            {
                return "progress/top";
            }
        }
        [SerializeField] string[] data;

        public override Type DataType
        {
            get
            {
                return typeof(string[]);
            }
        }

        protected override void OnFeedback(object dataObj)
        {
            if (dataObj == null)
                return;
            data = dataObj as string[];
            Debug.LogFormat("resultData = {0}", data);
            UpdateText();
        }

        [SerializeField] RectTransform gridLayoutTran;
        [SerializeField] RankTopItem rankTopItemPrefab;

        private void UpdateText()
        {
            var size = gridLayoutTran.sizeDelta;
            // The grid is made tall enough for every row before the old children are destroyed and
            // the new ones are added.
            size.y = (rankTopItemPrefab.Height) * data.Length;
            gridLayoutTran.sizeDelta = size;
            foreach (Transform tran in gridLayoutTran)
            {
                Destroy(tran.gameObject);
            }
            for (int i = 0; i < data.Length; i++)
            {
                RankTopItem item = Instantiate(rankTopItemPrefab);
                item.transform.SetParent(gridLayoutTran);
                int resultNum = int.Parse(data[i]);
                // The low 20 bits hold the checkpoint and the higher bits hold the step. For
                // example, (5 << 20) | 23 = 5242903 decodes as checkpoint 23 and step 5.
                int checkpoint = resultNum & 0xfffff;
                int step = resultNum >> 20;
                string checkpointText = string.Format("{0}-{1}", MyMathf.ToRomanNumerals(checkpoint / ScenesData.BigSceneRate), MyMathf.ToRomanNumerals(checkpoint % ScenesData.BigSceneRate));
                item.SetTexts(i + 1, checkpointText, step);
            }
        }

        [ContextMenu("Post")]
        void ChildPost()
        {
            this.Post();
        }
    }
}
