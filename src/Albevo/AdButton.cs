/*
 * Limits a rewarded-video button. Each time AdShower reports that a video started, a saved counter
 * goes up. When the counter reaches adSawMaxCount, the button is greyed out and made
 * non-interactive for adResetTime, and timeShowText shows a countdown. Awake connects the click,
 * loads the counter and the cooldown start from PlayerPrefs, and resumes the cooldown if the
 * stored start is still inside the window. TimeShower runs the countdown and calls back to restore
 * the button. Both values are written together after every change.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Albevo
{
    public class AdButton : MonoBehaviour
    {
        /// <summary>
        /// Number of videos counted in the current cycle. It returns to 0 each time a cooldown
        /// starts.
        /// </summary>
        private int adSawCount;
        /// <summary>
        /// Timestamp at which the last cooldown began, in TimeShower.GetTimestamp units. It stays 0
        /// until the first cooldown.
        /// </summary>
        private int adResetStartTime;

        [SerializeField]
        private Text timeShowText;
        [SerializeField]
        private Button showAdButton;
        [SerializeField]
        private UnityEvent onAdCanSee;
        [SerializeField]
        private UnityEvent onAdShownSuccess;
        [SerializeField]
        private UnityEvent onAdSeeMax;
        [SerializeField]
        private UnityEvent onTimeEnd;

        [SerializeField]
        private string AdSawCountKeyName = "AdButton_AdSawCount0";
        [SerializeField]
        private string AdResetStartTimeKeyName = "AdButton_AdResetStartTime0";
        [SerializeField]
        private int adSawMaxCount = 3;
        [SerializeField]
        private int adResetTime = 600;

        [SerializeField]
        private Color disableColor = new Color(1, 1, 1, 0.5f);

        private void Awake()
        {
            showAdButton.onClick.AddListener(TryShowAd);

            LoadData();
            // On first launch the start is 0, so the difference is the whole timestamp and the
            // else branch runs. With start 1000, now 1300 and window 600, the difference is 300,
            // which is at most 600, so the cooldown resumes from the stored start.
            if (TimeShower.GetTimestamp() - adResetStartTime <= adResetTime)
            {
                StartShowResetTime();
                onAdSeeMax.Invoke();
            }
            else
            {
                timeShowText.gameObject.SetActive(false);
                onTimeEnd.Invoke();
            }
        }

        public void TryShowAd()
        {
            // The counter moves when ShowRewardVideo returns true, not when the success callback
            // fires. onAdShownSuccess is raised only from that callback.
            if (AdShower.Instance.ShowRewardVideo(s =>
            {
                onAdShownSuccess.Invoke();
            }))
            {
                adSawCount++;
                onAdCanSee.Invoke();

                // StartShowResetTime saves while the counter is still at the maximum. The SaveData
                // below then stores it again after it is reset to 0.
                if (adSawCount >= adSawMaxCount)
                {
                    onAdSeeMax.Invoke();
                    StartShowResetTime(true);
                    adSawCount = 0;
                }

                SaveData();
            }
        }

        /// <summary>
        /// Awake passes false to resume with the stored start time. TryShowAd passes true to begin
        /// a new window from now.
        /// </summary>
        public void StartShowResetTime(bool setStartTime = false)
        {
            if (setStartTime)
            {
                adResetStartTime = TimeShower.GetTimestamp();
            }
            timeShowText.gameObject.SetActive(true);
            showAdButton.interactable = false;
            Image img = showAdButton.GetComponent<Image>();
            // The color is captured before it is overwritten so the countdown callback can restore
            // it.
            Color regionColor = img.color;
            img.color = disableColor;

            TimeShower.AddTimeShowerTo(timeShowText, adResetStartTime, adResetTime, () =>
            {
                showAdButton.interactable = true;
                showAdButton.GetComponent<Image>().color = regionColor;
                onTimeEnd.Invoke();
            });
            SaveData();
        }

        void SaveData()
        {
            PlayerPrefs.SetInt(AdSawCountKeyName, adSawCount);
            PlayerPrefs.SetInt(AdResetStartTimeKeyName, adResetStartTime);
            PlayerPrefs.Save();
        }

        void LoadData()
        {
            // The start time is read only when the count key exists. Otherwise the current field
            // values are written so that both keys exist.
            if (PlayerPrefs.HasKey(AdSawCountKeyName))
            {
                adSawCount = PlayerPrefs.GetInt(AdSawCountKeyName);
                adResetStartTime = PlayerPrefs.GetInt(AdResetStartTimeKeyName);
            }
            else
            {
                SaveData();
                
            }
        }

        /// <summary>
        /// Only the stored keys are removed. The fields in memory keep their values until the next
        /// LoadData.
        /// </summary>
        [ContextMenu("Clear Data")]
        private void ClearData()
        {
            PlayerPrefs.DeleteKey(AdSawCountKeyName);
            PlayerPrefs.DeleteKey(AdResetStartTimeKeyName);
        }

        public void ResetScale()
        {
            transform.localScale = Vector3.one;
        }
    }
}
