// Stand-in for the billing service (not its SDK): it answers unpaid, so onPaySuccessAction is
// never called; only a test's own call to SetPaidForTest makes it answer paid.
using System;
using UnityEngine;

namespace Dalrero.Generic.Tools
{
    public enum EPayType { }

    [Serializable]
    public class PurchaseInfo
    {
        public Action onPaySuccessAction;
    }

    public class PayManager
    {
        public static readonly PayManager Instance = new PayManager();
        bool paid;

        public void SetPaidForTest(bool answerPaid) { paid = answerPaid; }

        public void PayAction(EPayType payType, PurchaseInfo info)
        {
            Debug.Log("PayManager PayAction " + payType + ": " + (paid ? "paid" : "unpaid"));
            if (paid && info.onPaySuccessAction != null) info.onPaySuccessAction();
        }

        public void CancelAllPayment() { Debug.Log("PayManager CancelAllPayment"); }
    }
}
