/*
 * Pulses the button's image and child texts once flashTime seconds pass with no change in touch
 * count while tip cards remain. Any change in touch count, such as a finger going down or up,
 * resets the timer and restores full opacity.
 */
using Albevo.AI;
using UnityEngine;
using UnityEngine.UI;

namespace Albevo
{
    public class AIButtonFlashController : MonoBehaviour
    {
        [SerializeField] float flashTime = 30;
        [SerializeField] Sixangles curLayout;

        float flashTimer;
        bool isFlashing;

        int touchCount;


        void Update()
        {
            flashTimer += Time.deltaTime;
            if (flashTimer > flashTime && TipsCardController.Instance.TipsCardNum > 0)
            { 
                StartFlash();
            }

            bool stopFlashCondition = (touchCount != Input.touchCount);
            if (stopFlashCondition)
            {
                flashTimer = 0;
                StopFlash();

                touchCount = Input.touchCount;
            }
        }

        void StartFlash()
        {
            // Update calls this every frame after the timeout, so the flag keeps the repeating
            // invokes from being scheduled again.
            if (isFlashing)
            {
                return;
            }

            isFlashing = true;

            // Fading to 0 starts at 0 s and fading to 1 at 0.5 s; each repeats every second and
            // lasts 0.5 s, giving a one-second pulse.
            InvokeRepeating("FlashTo0", 0, 1);
            InvokeRepeating("FlashTo1", 0.5f, 1);
        }

        void FlashTo0()
        {
            FlashTo(0, 0.5f);
        }

        void FlashTo1()
        {
            FlashTo(1, 0.5f);
        }

        void StopFlash()
        {
            isFlashing = false;
            CancelInvoke();
            FlashTo(1, 0);
        }

        /// <summary>
        /// 这个GameObject上没有CanvasGroup，只好麻烦一点
        /// </summary>
        void FlashTo(float alpha, float lastTime)
        {
            Image img = GetComponent<Image>();
            Text[] texts = GetComponentsInChildren<Text>();

            img.CrossFadeAlpha(alpha, lastTime, false);
            foreach (var item in texts)
            {
                item.CrossFadeAlpha(alpha, lastTime, false);
            }
        }
    }
}
