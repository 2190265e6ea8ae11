using System;
using UnityEngine;
using UnityEngine.UI;

namespace Albevo
{
    /// <summary>
    /// Clock helpers, and a countdown that shows on a Text the time still to run and calls its
    /// end action once when the time has run out.
    /// </summary>
    public class TimeShower : MonoBehaviour
    {
        static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        private Text text;
        private int endTime;
        private Action onEnd;

        /// <summary>
        /// Whole days since 1970 on the player's own calendar.
        /// </summary>
        public static int GetDay()
        {
            return (int)(DateTime.Now.Date - Epoch.Date).TotalDays;
        }

        /// <summary>
        /// Seconds since 1970 (UTC).
        /// </summary>
        public static int GetTimestamp()
        {
            return (int)(DateTime.UtcNow - Epoch).TotalSeconds;
        }

        public static void AddTimeShowerTo(Text text, int startTime, int lastTime, Action onEnd)
        {
            TimeShower shower = text.GetComponent<TimeShower>() ?? text.gameObject.AddComponent<TimeShower>();
            shower.text = text;
            shower.endTime = startTime + lastTime;
            shower.onEnd = onEnd;
            shower.Update();
        }

        void Update()
        {
            if (onEnd == null)
            {
                return;
            }
            int remain = endTime - GetTimestamp();
            if (remain <= 0)
            {
                Action end = onEnd;
                onEnd = null;
                end();
                return;
            }
            text.text = string.Format("{0:D2}:{1:D2}", remain / 60, remain % 60);
        }
    }
}
