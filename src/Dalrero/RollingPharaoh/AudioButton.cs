/*
 * Plays a named sound when the object is clicked, either at once or after a set delay.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Dalrero.RollingPharaoh
{

    /// <summary>
    /// 让按钮能播放声音。
    /// </summary>
    public class AudioButton : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField]
        private float delayTime = 0;
        [SerializeField]
        private string clipName = "Button";

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            Play();
        }

        public void Play()
        {
            if (delayTime > 0)
            {
                // A new click cancels a pending delayed sound, so quick clicks give one sound
                // after the last click; this also stops any other coroutine running on this
                // component.
                StopAllCoroutines();
                StartCoroutine(DelayPlay());            
            }
            else
            {
                AudioData.playAudio(clipName);
            }
        }
        IEnumerator DelayPlay()
        {
            yield return new WaitForSeconds(delayTime);
            AudioData.playAudio(clipName);
        }

    }
}
