/*
 * Logs the current target frame rate on Awake, then sets it to 60 frames per second.
 */
using UnityEngine;

namespace Albevo
{
    /// <summary>
    /// 帧率设置器
    /// </summary>
    public class FrameManager : MonoBehaviour
    {
        private void Awake()
        {
            Debug.Log("App" + Application.targetFrameRate);
            Application.targetFrameRate = 60;
        }
    }
}
