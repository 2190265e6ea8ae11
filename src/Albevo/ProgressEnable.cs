/*
 * Shows each configured target object a limited number of times, counted across sessions.
 * ProgressEnable loads each entry's saved show count in Awake. Then, on enable or on a call to
 * CheckActive, an entry whose scene index is in [minProgress, maxProgress] and whose user
 * achievement is at least minAchievement shows its target until it has been shown maxShowTime
 * times. A show counts, and is saved under keyName, only when the target goes from inactive to
 * active in the hierarchy.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalrero.RollingPharaoh;
namespace Albevo
{
    [System.Serializable]
    public class ProgressEnableData
    {
        private int showTime;

        [SerializeField]
        private int maxShowTime = 1;
        [SerializeField]
        private int minProgress = 0;
        [SerializeField]
        private int maxProgress;
        [SerializeField]
        private int minAchievement = 0;

        [SerializeField]
        private string keyName;
        [SerializeField]
        private GameObject targetObj;

        public void Save()
        {
            PlayerPrefs.SetInt(keyName, showTime);
            PlayerPrefs.Save();
        }
        /// <summary>
        /// When the key is missing, the current count (0) is written so the key exists from now on.
        /// </summary>
        public void Load()
        {
            if (PlayerPrefs.HasKey(keyName))
            {
                showTime = PlayerPrefs.GetInt(keyName);
            }
            else
            {
                Save();
            }
        }

        public void SetTargetActive()
        {
            if (targetObj != null)
            {
                // Outside these bounds nothing is changed and the target keeps its current state.
                // maxProgress defaults to 0.
                if (ScenesData.GetSceneIndex() >= minProgress &&
                    ScenesData.GetSceneIndex() <= maxProgress &&
                    GameDataManager.Data.GetUserAchievement() >= minAchievement)
                {
                    bool lastActive = targetObj.activeInHierarchy;

                    // With maxShowTime 1: on the first check showTime is 0, so the target is shown
                    // and showTime becomes 1. On later checks 1 < 1 is false, so it is hidden.
                    bool nowActive = showTime < maxShowTime;
                    targetObj.SetActive(nowActive);

                    // An object that was already active is not counted again. A target whose
                    // parent is inactive stays inactive in the hierarchy and is not counted
                    // either.
                    if (!lastActive && targetObj.activeInHierarchy)
                    {
                        showTime++;
                        Save();
                    }
                }
            }
        }
    }

    public class ProgressEnable : MonoBehaviour
    {
        [SerializeField]
        private bool checkActiveOnEnable = true;
        [SerializeField]
        private List<ProgressEnableData> dataList;

        /// <summary>
        /// Awake runs before this component's first OnEnable, so the counts are loaded before the
        /// first check.
        /// </summary>
        private void Awake()
        {
            dataList.ForEach(item =>
            {
                item.Load();
            });
        }

        private void OnEnable()
        {
            if (checkActiveOnEnable)
            {
                CheckActive();
            }
        }

        public void CheckActive()
        {
            dataList.ForEach(item =>
            {
                item.SetTargetActive();
            });
        }
    }
}
