/*
 * Popup offering a doubled tip-card reward. A successful ad adds one extra card, shows +2 and
 * closes the popup; refusing shows +1, reports the scene index and closes it. A failed ad leaves
 * it open, and AchievementModItem waits for it to deactivate.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Albevo
{
    public class DoubleTipCards : MonoBehaviour
    {
        [SerializeField] Text plusOneText;

        public void OpenMenu()
        {
            gameObject.SetActive(true);
        }

        public void CloseMenu()
        {
            gameObject.SetActive(false);
        }

        public void SeeAdToGetDouble()
        {
            bool result = AdShower.Instance.ShowAd_ReturnResult();
            if (result)
            {
                plusOneText.text = "+2";
                Albevo.AI.TipsCardController.Instance.AddTipsCard(1);
                CloseMenu();
            }
        }

        public void RefuseAd()
        {
            plusOneText.text = "+1";
            TalkingData.OnRefuseAd(ScenesData.GetSceneIndex());
            CloseMenu();
        }
    }
}
