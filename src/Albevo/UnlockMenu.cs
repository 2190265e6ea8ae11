/*
 * Offers ways to unlock levels from a popup. Enabling it shows the first set of intro, ad and
 * close objects and hides the after-close set; SetObjActive always toggles the two sets as
 * opposites. Unlocks either move saved progress forward (a run of levels, or a fixed index) or
 * unlock just the current level, optionally after a rewarded ad. The ad and unlock-all paths then
 * hide the menu through MenuOrder.
 */
using UnityEngine;
using Albevo.AI;
namespace Albevo
{
    /// <summary>
    /// 解锁菜单脚本
    /// </summary>
    public class UnlockMenu : MonoBehaviour
    {

        [SerializeField]
        private GameObject introText;
        [SerializeField]
        private GameObject introTextAfterClose;
        [SerializeField]
        private GameObject adButton;
        [SerializeField]
        private GameObject adButtonAfterClose;
        [SerializeField]
        private GameObject closeButton;
        [SerializeField]
        private GameObject closeButtonAfterClose;

        [SerializeField]
        private int unlockNum = 5;

        private void OnEnable()
        {
            SetObjActive(false);
        }

        private void SetObjActive(bool isClose)
        {
            introText.SetActive(!isClose);
            introTextAfterClose.SetActive(isClose);
            adButton.SetActive(!isClose);
            adButtonAfterClose.SetActive(isClose);
            closeButton.SetActive(!isClose);
            closeButtonAfterClose.SetActive(isClose);
        }

        public void UnlockNextChapter()
        {
            // Walks forward up to unlockNum levels from saved progress; with unlockNum 5, it saves
            // the fifth level after the current one.
            int curIndex = GameProgress.SceneIndex;
            for (int i = 0; i < unlockNum; i++)
            {
                int nextIndex = ScenesData.GetNextScene(curIndex);
                // If the next index does not increase, curIndex stays put, so the end of the level
                // sequence caps the advance.
                if (nextIndex > curIndex)
                {
                    curIndex = nextIndex;
                }
            }
            // 执行解锁
            GameProgress.Instance.SaveProgress(curIndex);
        }

        public void UnlockTheScene()
        {
                GameProgress.UnlockTheScene(ScenesData.GetSceneIndex());
        }

        public void UnlockByAd()
        {
            // The callback's argument is ignored; the unlock and hide both run inside the
            // callback.
            AdShower.Instance.ShowRewardVideo((s) =>
            {
                UnlockTheScene();
                MenuOrder.Instance.HideUnlockMenu();
            });
        }

        public void UnlockAll()
        {
            GameProgress.Instance.SaveProgress(18002);

            MenuOrder.Instance.HideUnlockMenu();
        }

        public void CloseWithoutAd()
        {
            // Hides only this object, without going through MenuOrder as the unlock paths do.
            gameObject.SetActive(false);
        }

    }
}
