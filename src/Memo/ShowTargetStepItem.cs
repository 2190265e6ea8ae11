/*
 * Each time it is enabled, shows the player's best step count for the current level next to that
 * level's minimum step count from ScenesData.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Memo
{
    /// <summary>
    /// 将目标关卡最少步数显示出来
    /// </summary>
    public class ShowTargetStepItem : MonoBehaviour
    {

        [SerializeField]
        private Text selfBestStepText;

        [SerializeField]
        private Text minStepText;

        [SerializeField]
        private GameObject selfStepIntro;

        private void OnEnable()
        {
            ShowTargetStep();
        }

        private void ShowTargetStep()
        {
            int currentLevelStep = GameDataManager.Data.GetLevelStep(ScenesData.GetSceneIndex());

            selfBestStepText.text = currentLevelStep.ToString();
            minStepText.text = ScenesData.GetMinStep(ScenesData.curBigIndex, ScenesData.curSmallIndex).ToString();
            // The intro appears only when a best count above zero is stored; a zero still shows in
            // the text.
            selfStepIntro.SetActive(currentLevelStep > 0);
        }
    }
}
