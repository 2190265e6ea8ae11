/*
 * Keeps the player's furthest reached scene as a big/small pair, saves it through DataSaver to an
 * encrypted file, and decides whether a level may be entered. Awake zeroes the pair in memory and
 * then loads the file; if no file exists, one is written from those zeros. The static BigScene and
 * SmallScene getters read the file again whenever their value is zero or below, and SceneIndex
 * joins the two into one index. Unlocks for single levels are kept apart as PlayerPrefs keys, and
 * CheckCanPlay checks them when the progress rule alone says no.
 */
using UnityEngine;
using Albevo.Data;

namespace Albevo
{
    public class GameProgress : MonoBehaviour
    {
        /// <summary>
        /// Filled and cached by the Instance getter; stays null until the first access finds a
        /// GameProgress in the loaded scene.
        /// </summary>
        static GameProgress instance;

        readonly string GameProgressPath = "Data/P0.ev";

        [SerializeField]
        LocalProgressData progress;

        public static GameProgress Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<GameProgress>();
                }

                return instance;
            }
        }

        /// <summary>
        /// A stored zero counts as not loaded yet, so while the big scene is 0 every access reads
        /// the file again.
        /// </summary>
        public static int BigScene
        {
            get
            {
                if (Instance.progress.BigScene <= 0) {
                    Instance.LoadProgress();
                }
                return Instance.progress.BigScene;
            }
        }

        public static int SmallScene
        {
            get
            {
                if (Instance.progress.SmallScene <= 0)
                {
                    Instance.LoadProgress();
                }
                return Instance.progress.SmallScene;
            }
        }
        public static int SceneIndex
        {
            get
            {
                // For example, if BigSceneRate were 10, big scene 2 with small scene 3 would give
                // index 23.
                return BigScene * ScenesData.BigSceneRate + SmallScene;
            }
        }



        void Awake()
        {

            // Zeroed before loading so that, with no file present, LoadProgress writes a file
            // holding 0 and 0.
            progress.BigScene = 0;
            progress.SmallScene = 0;

            LoadProgress();
        }

        // 将进度保存到本地
        void SaveProgress(int big, int small)
        {
            progress.BigScene = big;
            progress.SmallScene = small;

            DataSaver.CheckAndCreateDirectory(GameProgressPath);
            DataSaver.EncryptSave(progress, GameProgressPath);
        }

        //保存最新进度
        public void SaveProgress(int newSceneIndex)
        {
            // Progress only moves forward: an index at or below the current one saves the current
            // pair again, which still makes the directory and file if they are absent.
            if (newSceneIndex > SceneIndex)
            {
                SaveProgress(ScenesData.GetBigFrom(newSceneIndex), ScenesData.GetSmallFrom(newSceneIndex));
            }
            else
            {
                SaveProgress(BigScene, SmallScene);
            }
        }

        // 从本地读取进度
        void LoadProgress()
        {
            var loadedProgress = DataSaver.DecryptLoad<LocalProgressData>(GameProgressPath);

            // Nothing could be read, so the current pair is written out and later loads will find
            // a file.
            if (loadedProgress == null)
            {
                SaveProgress(progress.BigScene, progress.SmallScene);
            }
            else
            {
                progress = loadedProgress;
            }
        }

        /// <summary>
        /// 根据关卡号解锁某个Scene
        /// </summary>
        public static void UnlockTheScene(int theScene)
        {
            string key = GetSceneKeyName(theScene);
            // CheckCanPlay only asks whether the key exists, so a key that is already set is left
            // alone.
            if (!PlayerPrefs.HasKey(key))
            {
                PlayerPrefs.SetInt(key,1);
            }
        }
        /// <summary>
        /// 获取某个关卡在本地环境的PlayerPrefs中的键值
        /// </summary>
        public static string GetSceneKeyName(int theScene)
        {
            return "Lv_" + theScene;
        }

        /// <summary>
        /// 检查某个关卡是否允许进入
        /// </summary>
        public static bool CheckCanPlay(int level)
        {
            int myLevel = SceneIndex;
            int nextLevel = ScenesData.GetNextScene(myLevel);

            bool result;
            // If the scene after the current one has a lower index than the current one, every
            // level is allowed. Otherwise levels up to and including that next scene are allowed,
            // and higher ones need their PlayerPrefs key. For example, with current 23 and next
            // 24, level 24 is allowed and level 25 needs "Lv_25".
            if (nextLevel < myLevel)
                result = true;
            else if (nextLevel < level)
                result = false;
            else
                result = true;
            
            if (!result)
                result = PlayerPrefs.HasKey(GetSceneKeyName(level));
            return result;
        }
    }
}
