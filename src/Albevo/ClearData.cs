/*
 * Wipes saved data once per install: on Awake, if the marker key is missing, it deletes the saved
 * data directory and all PlayerPrefs, then writes the marker so later launches skip the wipe.
 */
using UnityEngine;

/// <summary>
/// 清除数据(清除存储文件和PlayerPrefs内容)
/// </summary>
namespace Albevo
{
    public class ClearData : MonoBehaviour
    {
        private const string KeyName = "ClearData";

        [SerializeField]
        private bool enableClear = true; /* 是否可以清除 */

        private void Awake()
        {
            if (!enableClear)
            {
                return;
            }
            // 如果没有该键，清除数据，并设定键
            if (!PlayerPrefs.HasKey(KeyName))
            {
                DataSaver.DeleteDirectory("Data/");
                PlayerPrefs.DeleteAll();
                // The marker is written after DeleteAll, so the wipe does not erase it.
                PlayerPrefs.SetInt(KeyName, 1);
                PlayerPrefs.Save();
            }
        }
    }
}
