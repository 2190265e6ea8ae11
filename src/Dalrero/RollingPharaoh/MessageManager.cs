/*
 * Shows timed toast messages and tracks scene loads on one persistent singleton built from its
 * prefab. ShowMessage clones the boxPrefab template and extends maxDestroyTime. Update hides the
 * manager once the latest deadline has passed and any tracked AsyncOperation is done. ShowProgress
 * tracks such an operation and hides the manager when it finishes.
 */
using Dalrero.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Dalrero.RollingPharaoh
{
    public class MessageManager : Singleton<MessageManager>, IPrefabSingleton
    {
        #region Serialized Fields
        [SerializeField] MessageBox boxPrefab;
        #endregion
        #region Fields
        float maxDestroyTime;
        AsyncOperation progressOperation;
        #endregion

        #region MonoEvent
        protected override void Awake()
        {
            base.Awake();
            //防止切换场景时被销毁
            DontDestroyOnLoad(gameObject);
        }

        void Update()
        {
            if (maxDestroyTime <= Time.realtimeSinceStartup && (progressOperation == null || progressOperation.isDone))
            {
                gameObject.SetActive(false);
            }
        }
        #endregion

        #region Method
        public static void ShowMessage(string msg, float lastTime = 3f)
        {
            var newBox = Instance.boxPrefab.GetClone();

            newBox.SetMessage(msg, lastTime);
            // Keeps the latest deadline of all shown messages, so the manager stays active until
            // the longest-running message has expired.
            Instance.maxDestroyTime = Mathf.Max(Instance.maxDestroyTime, Time.realtimeSinceStartup + lastTime);

            Instance.gameObject.SetActive(true);
        }

        public static void ShowMessage(string chineseMsg, string englishMsg, float lastTime = 3f)
        {
            ShowMessage(chineseMsg, lastTime);
        }

        public static void Clear()
        {
            Instance.gameObject.SetActive(false);
        }

        public void TestShow(InputField field)
        {
            ShowMessage(field.text);
        }

        public static void ShowProgress(AsyncOperation asyncOperation)
        {
            Instance.progressOperation = asyncOperation;
            // The object is activated before StartCoroutine because Unity cannot start a coroutine
            // on an inactive GameObject.
            Instance.gameObject.SetActive(true);
            Instance.StartCoroutine(ShowProgressCoroutine(asyncOperation));
        }

        static IEnumerator ShowProgressCoroutine(AsyncOperation asyncOperation)
        {
            while (asyncOperation.isDone == false)
            {
                // Logs the progress once per frame until the operation completes.
                Debug.Log(asyncOperation.progress);
                yield return null;
            }
            MessageManager.Clear();
        }
        #endregion
    }
}
