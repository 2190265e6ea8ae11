/*
 * Connects a UI button to the payment manager: a click sends the configured pay type and purchase
 * info, and a successful payment fires the event set in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Dalrero.Generic.Tools;
namespace Dalrero.Generic.Payment
{
    /// <summary>
    /// 付款按钮。
    /// </summary>
    public class PaymentButton : MonoBehaviour
    {
        [SerializeField]
        private EPayType payType;
        [SerializeField]
        private Button button;
        /// <summary>
        /// 输入购买信息。
        /// </summary>
        [SerializeField]
        private PurchaseInfo purchaseInfo;
        /// <summary>
        /// 付款成功后的事件
        /// </summary>
        [SerializeField]
        private UnityEvent onPaySuccessAction;

        private void Awake()
        {
            button.onClick.AddListener(OnPayBtnClick);
        }

        /// <summary>
        /// 点击付款按钮的事件。
        /// </summary>
        public void OnPayBtnClick()
        {
            // The success callback is attached to the purchase info on every click, just before
            // the payment starts, so PayManager can call back into this button.
            purchaseInfo.onPaySuccessAction = OnPaySuccess;
            PayManager.Instance.PayAction(payType, purchaseInfo);
        }

        public void CancelAllPayment()
        {
            PayManager.Instance.CancelAllPayment();
        }
        private void OnPaySuccess()
        {
            if (onPaySuccessAction != null)
            {
                onPaySuccessAction.Invoke();
            }
        }
    }
}
