/*
 * One-shot HTTP helper. TryWWW serializes the payload, posts it with GetWWWForm's token fields and
 * parses the reply into PackerData. Callers read IsFinish after the coroutine ends and Data only
 * when IsFinish is true, because packerData stays null after a network error.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Albevo.Data;

namespace Albevo
{
    public class PackerBehaviour : MonoBehaviour
    {
        protected PackerData packerData;
        protected bool isFinish = false;
        protected string wwwText;

        public string Data
        {
            // Needs a parsed reply with non-null data; read it only after IsFinish is true.
            get { return packerData.data.ToString(); }
        }

        public bool IsFinish
        {
            get { return isFinish; }
        }

        public string WWWText
        {
            get { return wwwText; }
        }

        public IEnumerator TryWWW(object data, string url)
        {
            // Reset first so a reused helper never reports an earlier success.
            isFinish = false;
            string json = DataSaver.ToJson(data);
            IDebug.Log(json);

            WWWForm form = AlbevoPacker.GetWWWForm(json);
            yield return Post(url, form);

            if (wwwText != null)
            {
                packerData = DataSaver.FromJson<PackerData>(wwwText);
                isFinish = CheckFeedback(packerData);
            }
        }

        public IEnumerator TryWWW(Dictionary<string, object> data, string url)
        {
            isFinish = false;
            string json = DataSaver.DictionaryToJson(data);
            // Payloads that contain a password key are not logged.
            if (data == null || !data.ContainsKey("password"))
                IDebug.Log(json);

            WWWForm form = AlbevoPacker.GetWWWForm(json);
            yield return Post(url, form);

            if (wwwText != null)
            {
                IDebug.Log("json to dic");
                packerData = DataSaver.FromJson<PackerData>(wwwText);
                IDebug.Log("json to dic success");
                isFinish = CheckFeedback(packerData);
            }
        }

        protected bool CheckFeedback(PackerData pd)
        {
            // Accepts a reply only if status is 0 and htoken equals Encrypt(token) with the shared
            // key; every other case returns false.
            if (pd.status != 0)
            {
                IDebug.Log("Server failed, status = " + pd.status);
            }
            else if (pd.htoken != AlbevoPacker.Encrypt(pd.token))
            {
                IDebug.Log("Htoken error!");
            }
            else
            {
                IDebug.Log("check true");
                return true;
            }
            return false;
        }

        protected IEnumerator Post(string url, WWWForm form)
        {
            WWW www = new WWW(url, form);
            yield return www;
            // On a transport error wwwText becomes null, which TryWWW treats as failure without
            // parsing.
            if (www.error != null)
            {
                IDebug.Log(www.error);
                wwwText = null;
            }
            else
            {
                IDebug.Log(www.text);
                wwwText = www.text;
            }
        }
    }
}
