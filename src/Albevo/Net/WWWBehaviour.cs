/*
 * Runs one HTTP request per component instance. A static Post adds a new WWWBehaviour to the given
 * object, and a coroutine waits for the request, logs the result, passes the finished WWW to the
 * callback and then removes the component. One overload turns the data into JSON and builds the
 * form itself, while the other waits on a WWW the caller has already created.
 */
using UnityEngine;
using System.Collections;
using System;

namespace Albevo.Net
{
    /// <summary>
    /// 用于代替NetBehaviour进行数据发送。
    /// </summary>
    public class WWWBehaviour : MonoBehaviour
    {
        public static void Post(GameObject bindObj, object sendData, string url, Action<WWW> feedbackAction)
        {
            WWWBehaviour behaviour = bindObj.AddComponent<WWWBehaviour>();
            behaviour.Post(sendData, url, feedbackAction);
        }
        public void Post(object sendData, string url, Action<WWW> feedbackAction)
        {
            StartCoroutine(TryWWW(sendData, url, feedbackAction));
        }
        public IEnumerator TryWWW(object sendData, string url, Action<WWW> feedbackAction)
        {
            string json = DataSaver.ToJson(sendData);
            Debug.Log(json);
            WWWForm form = GetWWWForm(json);
            WWW www = new WWW(url, form);
            yield return www;
            if (www.error != null)
            {
                Debug.Log(www.error);
            }
            else
            {
                Debug.Log(www.text);
            }
            feedbackAction.Invoke(www);
            Destroy(this);
        }
        public static WWWForm GetWWWForm(string jsonData)
        {
            WWWForm form = new WWWForm();
            // token carries the timestamp as plain text and htoken carries the same timestamp
            // encrypted with the default key; the JSON goes into data without encryption.
            string timestamp = PackerWWW.GetTimestamp();
            string htoken = PackerWWW.Encrypt(timestamp);

            form.AddField("token", timestamp);
            form.AddField("htoken", htoken);
            form.AddField("data", jsonData);
            return form;
        }

        public static void Post(GameObject bindObj, WWW www, Action<WWW> feedbackAction)
        {
            WWWBehaviour behaviour = bindObj.AddComponent<WWWBehaviour>();
            behaviour.Post(www, feedbackAction);
        }
        public void Post(WWW www, Action<WWW> feedbackAction)
        {
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(TryWWW(www, feedbackAction));
            }
            else
            {
                // An inactive object runs no coroutine, so nothing would ever remove this one.
                Destroy(this);
            }
        }
        public IEnumerator TryWWW(WWW www, Action<WWW> feedbackAction)
        {
            Debug.Log("Wait for www");
            yield return www;
            Debug.Log(www.text);
            if (www.error != null)
            {
                Debug.Log(www.error);
            }
            else
            {
                Debug.Log(www.text);
            }
            feedbackAction.Invoke(www);
            Destroy(this);
        }
    }
}
