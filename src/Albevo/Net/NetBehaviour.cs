/*
 * Base for components that fetch data from the game server and pass it to a subclass. Post builds
 * a request to BaseURL plus minUrl, sent as a POST when GetWWWForm returns a form and as a GET
 * otherwise, and hands it to WWWBehaviour. The reply unwraps the NetData envelope, and a
 * successful payload is cached in PlayerPrefs under KeyName. When a request fails, the cached copy
 * is used instead. The JSON is turned into DataType and passed to OnFeedback. Subclasses supply
 * minUrl, DataType and OnFeedback, and may add a form.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
namespace Albevo.Net
{
    public abstract class NetBehaviour : MonoBehaviour
    {
        public const string BaseURL = "http://game.example/";
        [SerializeField] protected bool PostOnEnable = true;
        /// <summary>
        /// True where the request can change while one is out (a level's rank screens): only the
        /// reply to the latest request is taken, so a reply for a level left behind is neither
        /// shown nor cached under the level chosen since.
        /// </summary>
        protected virtual bool TakesLatestReplyOnly { get { return false; } }
        /// <summary>
        /// The request most recently sent, compared against each reply when TakesLatestReplyOnly is
        /// true.
        /// </summary>
        private WWW lastWWW;
        public virtual string URL { get { return BaseURL + minUrl; } }
        protected virtual string minUrl
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// PlayerPrefs key for the cached payload; by default one key per concrete type.
        /// </summary>
        protected virtual string KeyName
        {
            get
            {
                return "Net_" + this.GetType().ToString();
            }
        }
        public abstract Type DataType { get; }

        [ContextMenu("Post")]
        public void Post()
        {
            var www = GetWWW();
            if (www != null)
                WWWBehaviour.Post(this.gameObject, lastWWW = www, FeedbackFunc);
        }
        protected virtual void OnEnable()
        {
            if (PostOnEnable)
                Post();
        }

        protected virtual void FeedbackFunc(WWW www)
        {
            if (TakesLatestReplyOnly && www != lastWWW)
                return;
            // GetDataFromWWW returns null on failure and an empty string on success with no data,
            // so only failures fall back to the cache.
            string dataJson = GetDataFromWWW(www);
            if (dataJson == null)
            {
                if (PlayerPrefs.HasKey(this.KeyName))
                {
                    dataJson = PlayerPrefs.GetString(this.KeyName);
                }
            }
            else
            {
                PlayerPrefs.SetString(this.KeyName, dataJson);
                PlayerPrefs.Save();
            }
            object data = GetDataFromJson(dataJson);
            // OnFeedback is skipped when neither the reply nor the cache gave any JSON. It may
            // still receive null when the JSON is empty or "[]".
            if (dataJson != null)
            {
                OnFeedback(data);
            }
        }
        protected object GetDataFromJson(string dataJson)
        {
            Debug.LogFormat("\"{0}\"", dataJson);
            // Empty text and "[]" both yield null rather than an object.
            if (dataJson != null && dataJson != string.Empty && dataJson != "[]")
                return DataSaver.FromJson(dataJson, DataType);
            return null;
        }


        protected abstract void OnFeedback(object dataObj);
        /// <summary>
        /// POST or Get
        /// </summary>
        /// <returns></returns>
        protected virtual WWW GetWWW()
        {
            WWWForm form = GetWWWForm();
            WWW www;
            if (form != null)
            {
                Debug.Log(PackerWWW.ToString(form.data));
                www = new WWW(URL, form);
            }
            else
            {
                www = new WWW(URL);
            }
            return www;
        }

        protected virtual WWWForm GetWWWForm()
        {
            return null;
        }


        //协议
        protected static string GetDataFromWWW(WWW www)
        {
            // Status 0 returns the payload as text, or an empty string when data is absent.
            // Statuses 1 to 3 log a message, other codes are silent, and every non-zero status,
            // like a transport error, returns null.
            if (www.error == null)
            {//判断是否加载成功(返回执行状态)
                NetData data = DataSaver.FromJson<NetData>(www.text);
                switch (data.status)
                {
                    case 0:
                        return data.data == null ? string.Empty : data.data.ToString();
                    case 1:
                        Debug.Log("系统出错，请稍后再试");
                        break;
                    case 2:
                        Debug.Log("请求不合法");
                        break;
                    case 3:
                        Debug.Log("参数不完整");
                        break;
                    default:
                        break;
                }
            }
            else
            {
                Debug.LogFormat("www.error = {0}", www.error);
            }
            return null;
        }

        public static int GetUserAchievement()
        {
            return GameDataManager.Data.GetUserAchievement();
        }

        public static string GetUserID()
        {
            return SystemInfo.deviceUniqueIdentifier;
        }
    }
}
