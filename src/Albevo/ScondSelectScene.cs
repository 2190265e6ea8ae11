/*
 * Runs the level-select screen. On Awake it registers itself as the shared instance and numbers
 * its flowers in array order, starting at level 1-1 and stepping with ScenesData.GetNextScene. A
 * flower click stores that level as current. It then shows the start button with the level's
 * image, or opens the unlock menu if the level can't be played yet. An editor context-menu action
 * rebuilds the flower array sorted by the index parsed from each flower's label.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Albevo.Net;

namespace Albevo
{
    public class ScondSelectScene : MonoBehaviour
    {
        static ScondSelectScene instance;
        public static ScondSelectScene Instance
        {
            // Falls back to a scene search if accessed before Awake has run.
            get { return instance != null ? instance : (instance = FindObjectOfType<ScondSelectScene>()); }
        }

        [SerializeField]
        private GameObject startButtonObj;

        [SerializeField]
        private Image startButtonImage;

        [SerializeField]
        private SceneFlower[] sceneFlowers;

        private void Awake()
        {
            instance = this;
            // The flowers' levels are set before their own OnEnable picks a sprite by level.
            SetFlowersData();
        }

        private void SetFlowersData()
        {
            int big = 1;
            int small = 1;
            for (int i = 0, length = sceneFlowers.Length; i < length; i++)
            {
                sceneFlowers[i].SetSceneIndex(big, small);
                ScenesData.GetNextScene(ref big, ref small);
            }
        }

        public void OnFlowerClicked(int big, int small)
        {
            ScenesData.curBigIndex = big;
            // The clicked level becomes current even when it turns out to be locked.
            ScenesData.curSmallIndex = small;

            if (GameProgress.CheckCanPlay(ScenesData.ToSceneIndex(big, small)))
            {
                startButtonImage.sprite = ScenesData.getSceneImage();
                startButtonObj.SetActive(true);
            }
            else
            {
                MenuOrder.Instance.ShowUnlockMenu();
            }
        }

        /// <summary>
        /// 排序搭配index
        /// </summary>
        [ContextMenu("SetSortedFlowersArray")]
        private void SetSortedFlowersArray()
        {
            SceneFlower[] flowers = FindObjectsOfType<SceneFlower>();
            SortedList<int, SceneFlower> set = new SortedList<int, SceneFlower>();
            // add
            foreach (SceneFlower flower in flowers)
            {
                // SortedList.Add throws on a duplicate key, so two flowers with the same label
                // stop the rebuild.
                set.Add(flower.GetIndexFromText(), flower);
            }
            // The sorted result replaces the serialized array, so array order then matches level
            // order for SetFlowersData.
            Instance.sceneFlowers = new SceneFlower[set.Count];
            // copy
            set.Values.CopyTo(Instance.sceneFlowers, 0);
        }
    }
}
