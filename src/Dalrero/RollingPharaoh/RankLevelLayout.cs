/*
 * Builds one RankLevelItem per scene listed by ScenesData and lays the items out along the scroll
 * axis around centerTran. Item i sits at i times oneDivDis on the value axis. MoveTo takes a
 * scroll value, then scales, spaces and hides the items by their distance from centre and selects
 * the nearest one. Selecting an item recolors it and, after postWaitTime, posts rank requests for
 * its scene. OnEnable moves the scroll rect to the current scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Dalrero.RollingPharaoh
{
    public class RankLevelLayout : MonoBehaviour
    {
        [SerializeField]
        private AlbevoScrollRect scrollRect;
        [SerializeField]
        private Albevo.Net.SceneRankNB sceneRankNB;
        [SerializeField]
        private Albevo.Net.SceneTopNB sceneTopNB;
        [SerializeField]
        private Transform centerTran;
        [SerializeField]
        private RankLevelItem itemPrefab;
        [SerializeField]
        private Transform[] itemTrans;

        // 选中的item transform
        private Transform activeItemTran;
        private RankLevelItem activeItem;
        [SerializeField]
        private float oneDivDis = 100;
        // 越大越好
        [SerializeField]
        private float scaleByDistance = 100;
        [SerializeField]
        private float disappearDis = 600;
        [SerializeField]
        private float awayRate = 10000;

        [SerializeField]
        private float postWaitTime = 0.5f;

        private List<int> sceneIndexList;

        public Vector3 PositiveDir
        {
            // The direction is reversed so that a larger value moves the content backwards and
            // brings later items to the centre.
            get { return -scrollRect.PositiveDir; }
        }
        private int itemNum
        {
            get { return itemTrans.Length; }
        }
        public Transform ActiveItemTran
        {
            get { return activeItemTran; }
            set
            {
                // Null and the current item are ignored. When every item is hidden, the previous
                // selection stays.
                if (activeItemTran != value && value != null)
                {
                    if (activeItem != null)
                    {
                        activeItem.ToBlack();
                    }

                    activeItemTran = value;
                    // Cancels a pending rank post for the previous item, so only an item that
                    // stays selected for postWaitTime gets posted.
                    StopAllCoroutines();
                    activeItem = activeItemTran.GetComponent<RankLevelItem>();
                    StartCoroutine(WaitAndShowRank(activeItem));

                    if (activeItem != null)
                    {
                        activeItem.ToWhite();
                    }
                }
            }
        }

        private void Awake()
        {
            InstItems();
        }

        private void OnEnable()
        {
            int curSceneIndex = ScenesData.GetSceneIndex();

            // Awake has already filled sceneIndexList. If the current scene is the third entry and
            // oneDivDis is 100, the value becomes 200. If the scene is not listed, FindIndex
            // returns -1 and the value becomes -oneDivDis.
            int sceneIndexNumber = sceneIndexList.FindIndex(item =>
            {
                return item == curSceneIndex;
            });

            scrollRect.CurValue = sceneIndexNumber * oneDivDis;
        }

        public void MoveTo(float targetValue)
        {
            ChangeItmesScale(centerTran.position, targetValue);
        }

        private void ChangeItmesScale(Vector3 centerPoint, float targetValue)
        {
            int itmsNum = itemNum;
            Vector3 axisDir = PositiveDir;

            float minAbsOffset = float.MaxValue;
            Transform nearestTran = null;

            for (int i = 0; i < itmsNum; i++)
            {
                float oneValue = i * oneDivDis;
                float offset = oneValue - targetValue;

                // This multiplies the offset by 1 + awayRate / (offset² + awayRate), which roughly
                // doubles it near the centre and leaves it almost unchanged far away. With
                // awayRate 10000, an offset of 100 becomes 150 and an offset of 500 becomes about
                // 519.
                float curOffset = offset + offset * awayRate / (offset * offset + awayRate);

                float curAbsOffset = Mathf.Abs(curOffset);
                var itemTran = itemTrans[i];

                // With disappearDis 600, a raw offset of 580 maps to about 597 and is shown, while
                // 600 maps to about 616 and is hidden.
                if (curAbsOffset > disappearDis)
                {
                    itemTran.gameObject.SetActive(false);
                }
                else
                {
                    itemTran.gameObject.SetActive(true);
                    // 距离所计算的缩放
                    float scaledByDistance = scaleByDistance / (curAbsOffset + scaleByDistance);
                    itemTran.localScale = new Vector3(scaledByDistance, scaledByDistance, scaledByDistance);

                    // Items are positioned in world space from centerTran. Their scale is set in
                    // local space.
                    itemTran.position = this.centerTran.position + axisDir * curOffset;
                    if (curAbsOffset < minAbsOffset)
                    {
                        minAbsOffset = curAbsOffset;
                        nearestTran = itemTran;
                    }
                }
            }

            ActiveItemTran = nearestTran;
        }

        [ContextMenu("Inst items")]
        private void InstItems()
        {
            List<Transform> itmTrans = new List<Transform>();
            // Texts and indices are paired by position, so both lists come from ScenesData in the
            // same order.
            var itemTexts = ScenesData.GetAllSceneRomanName("{0}\n-\n{1}");
            var sceneIndexList = ScenesData.GetAllSceneIndex();
            this.sceneIndexList = sceneIndexList;

            for (int i = 0; i < sceneIndexList.Count; i++)
            {
                string itmText = itemTexts[i];
                int sceneIndex = sceneIndexList[i];
                // Each item is created at the centre, activated, and then parented under this
                // layout.
                RankLevelItem itm = Instantiate(itemPrefab, centerTran.position, centerTran.rotation);
                itm.Init(itmText, sceneIndex);
                itm.gameObject.SetActive(true);
                itm.transform.SetParent(transform);
                itmTrans.Add(itm.transform);
            }

            itemTrans = itmTrans.ToArray();
            // Positions all items and selects the first, which queues a rank post for it.
            MoveTo(0);
        }

        private IEnumerator WaitAndShowRank(RankLevelItem item)
        {
            yield return new WaitForSeconds(postWaitTime);
            item.ShowSceneRank(sceneTopNB, sceneRankNB);
        }
    }
}
