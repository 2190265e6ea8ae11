/*
 * Shows the tip-reward popup. Enabling it resets the popup to a question mark with the card
 * hidden. ShowAnimation activates the popup, swaps the question mark for the card and adds one tip
 * card through TipsCardController.
 */
using UnityEngine;
using Albevo.AI;
using UnityEngine.UI;

namespace Albevo
{
    /// <summary>
    /// 得到一个提示
    /// </summary>
    public class TipsGetMenu : MonoBehaviour
    {

        [SerializeField]
        private GameObject unknownImage;
        [SerializeField]
        private GameObject tipCard;

        /// <summary>
        /// 显示菜单,隐藏图牌图片，显示问号
        /// </summary>
        public void ShowMenu()
        {
            gameObject.SetActive(true);
        }

        /// <summary>
        /// 放一个一个的牌的动画，同时添加卡牌。
        /// </summary>
        public void ShowAnimation()
        {
            // 播出动画
            gameObject.SetActive(true);
            // These run after the SetActive above, so they override the reset that OnEnable just
            // made if the popup was inactive.
            tipCard.SetActive(true);
            unknownImage.SetActive(false);
            // 添加一个Tips卡牌
            TipsCardController.Instance.AddTipsCard(1);
        }

        void OnEnable()
        {
            tipCard.SetActive(false);
            unknownImage.SetActive(true);
        }
    }
}
