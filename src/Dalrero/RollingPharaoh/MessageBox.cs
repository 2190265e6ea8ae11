/*
 * A toast message that destroys itself after a set time. GetClone copies a template box under the
 * same parent, and SetMessage sets the text and the deadline. Update fades the image and text out
 * over the last quarter of the display time, then destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Dalrero.RollingPharaoh
{
    public class MessageBox : MonoBehaviour
    {
        #region Serialized Fields
        [SerializeField] Image boxImage;
        [SerializeField] Text msgText;
        const float FadeTimePercent = 0.25f;
        float lastTime;
        float destroyTime;
        Color regionImageColor;
        Color regionTextColor;
        #endregion

        #region MonoEvent
        // Use this for initialization
        void Start()
        {
            regionImageColor = this.boxImage.color;
            // The starting colors are cached so that each frame scales their alpha from the
            // original instead of compounding the fade.
            regionTextColor = this.msgText.color;
        }

        // Update is called once per frame
        void Update()
        {
            //掐指计算一下
            float remainTime = Mathf.Max(destroyTime - Time.realtimeSinceStartup, 0);
            // With lastTime 3 the fade window is 0.75 s; at 0.375 s left, fadePercent is 0.5 and
            // both alphas are halved. Timing uses realtimeSinceStartup, so it ignores
            // Time.timeScale.
            float fadeTimePoint = lastTime * FadeTimePercent;
            if (remainTime < fadeTimePoint)
            {
                if (remainTime <= 0)
                {
                    // Destroy takes effect at the end of the frame, so the lines below still run
                    // once with alpha 0.
                    Destroy(this.gameObject);
                }
                float fadePercent = Mathf.Clamp(remainTime / fadeTimePoint, 0, 1);
                Color colorImage = new Color(regionImageColor.r, regionImageColor.g, regionImageColor.b, regionImageColor.a * fadePercent);
                Color colorText = new Color(regionTextColor.r, regionTextColor.g, regionTextColor.b, regionTextColor.a * fadePercent);
                boxImage.color = colorImage;
                msgText.color = colorText;
            }
        }

        private void OnDisable()
        {
            // Being deactivated, directly or through a parent, destroys the box instead of keeping
            // it for reuse.
            Destroy(this.gameObject);
        }
        #endregion

        public void SetMessage(string msg, float lastTime = 3f)
        {
            this.gameObject.SetActive(true);
            msgText.text = msg;
            this.lastTime = lastTime;
            this.destroyTime = Time.realtimeSinceStartup + lastTime;
        }

        public MessageBox GetClone()
        {
            var newBox = Instantiate(this, transform.parent);
            newBox.gameObject.SetActive(true);
            return newBox;
        }
    }
}
