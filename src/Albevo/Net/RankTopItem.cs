/*
 * A single row in a ranking list: it exposes its inspector-set height for sizing the list and
 * writes given values into its Text fields in order.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Albevo.Net
{
    /// <summary>
    /// 表示排行榜的一个网格的Item，挂在Item的gameObject上
    /// </summary>
    public class RankTopItem : MonoBehaviour
    {
        [SerializeField]
        private float height = 200;
        public float Height
        {
            get
            {
                return height;
            }
        }

        [SerializeField]
        private Text[] itemTexts;

        public void SetTexts(params object[] textContents)
        {
            int txtLen = itemTexts.Length;
            int contLen = textContents.Length;
            // Only as many values as there are Text fields get written: three values into two
            // fields fill both and drop the third, and any unmatched fields keep their old text.
            int len = Mathf.Min(txtLen, contLen);
            for (int i = 0; i < len; i++)
            {
                itemTexts[i].text = textContents[i].ToString();
            }
        }
    }
}
