/*
 * Client side of the online rank service: it registers or logs a player in, keeps the player's
 * UserData and login flag, uploads progress and fetches ranks and leaderboards. Each network
 * coroutine adds a temporary PackerBehaviour and waits on its TryWWW post. It then reads IsFinish
 * and Data, stores most results in fields exposed by read-only properties, and destroys the
 * helper. The login state comes from the encrypted user file at Awake, from a server login, or
 * from a successful registration. Scene progress is packed as BigScene * 100 + SmallScene
 * throughout. The same key and IV encrypt passwords, the saved file and the request tokens.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;
using Albevo.Data;

namespace Albevo
{
    /// <summary>
    /// Awake reads GameProgress from this GameObject, and RequireComponent keeps one present;
    /// TryUpdate and GetUpdateData use it for pending step data.
    /// </summary>
    [RequireComponent(typeof(GameProgress))]
    public class AlbevoPacker : MonoBehaviour
    {
        #region 常量
        /// <summary>
        /// Relative path of the saved user record, written as encrypted JSON by registration and
        /// server login and read back by TryLoginLocal.
        /// </summary>
        public const string UserInfoFile = "Data/UIS.ev";

        /// <summary>
        /// Key and IV used by the one-argument Encrypt and Decrypt; CheckFeedback compares each
        /// reply's htoken with Encrypt(token), so replies pass only when made with the same pair.
        /// </summary>
        public const string PackerKey = "<PACKER_KEY>";
        public const string PackerIv = "<PACKER_IV>";
        /// <summary>
        /// Endpoints for the coroutines below; each one receives the form built by GetWWWForm.
        /// </summary>
        public const string RigisterURL = "http://203.0.113.10/user/register";
        public const string LoginURL = "http://203.0.113.10/user/login";
        public const string UpdateURL = "http://203.0.113.10/user/update";
        public const string ProgressRankURL = "http://203.0.113.10/user/rank";
        public const string SceneStepRankURL = "http://203.0.113.10/user/step/rank";
        public const string ProgressTopURL = "http://203.0.113.10/checkpoint/top";
        public const string ProgressArroundURL = "http://203.0.113.10/checkpoint/current";
        public const string SceneStepTopURL = "http://203.0.113.10/checkpoint/step/top";
        public const string SceneStepArroundURL = "http://203.0.113.10/checkpoint/step/current";
        #endregion

        #region 变量
        /// <summary>
        /// Set in Awake; TryUpdate and GetUpdateData read it.
        /// </summary>
        GameProgress gamePro;
        /// <summary>
        /// Current player's record, null until a local file, server login or registration fills it,
        /// so UserID, Username and GetUpdateData need a login first.
        /// </summary>
        [SerializeField]
        UserData userData;

        /// <summary>
        /// Last rank from GetProgressRank or GetSceneStepRank, or -1 after a failed request;
        /// serialized, so it shows in the inspector.
        /// </summary>
        [SerializeField]
        int progressRank;
        [SerializeField]
        int sceneStepRank;
        /// <summary>
        /// Leaderboard results, replaced on each fetch and set to null when a fetch fails.
        /// </summary>
        [SerializeField]
        RankData[] progressTop;
        [SerializeField]
        RankArroundData progressArround;
        [SerializeField]
        RankData[] sceneStepTop;
        [SerializeField]
        RankArroundData sceneStepArround;

        /// <summary>
        /// Set true by a local load, a server login or a registration; only a failed server login
        /// sets it back to false.
        /// </summary>
        bool isLogin = false;
        #endregion

        #region 属性
        /// <summary>
        /// Returns the display name, not the login username; ShowRankScr compares it with
        /// RankData.username to find the player's row.
        /// </summary>
        public string Username
        {
            get { return userData.init_name; }
        }

        public int UserID
        {
            get { return userData.id; }
        }

        public UserData user_data
        {
            get { return userData; }
        }

        public int playerRank
        {
            get { return progressRank; }
        }

        public int sceneRank
        {
            get { return sceneStepRank; }
        }

        public RankData[] progressTopUser
        {
            get { return progressTop; }
        }
        public RankArroundData progressArroundUser
        {
            get { return progressArround; }
        }
        public RankData[] sceneTopUser
        {
            get { return sceneStepTop; }
        }
        public RankArroundData sceneArroundUser
        {
            get { return sceneStepArround; }
        }

        public bool IsLogin
        {
            get { return isLogin; }
        }
        #endregion

        /// <summary>
        /// Starting TryLoginLocal runs its body up to its first yield at once, so a saved user is
        /// loaded and IsLogin set before Awake returns.
        /// </summary>
        void Awake()
        {
            gamePro = GetComponent<GameProgress>();
            StartCoroutine(TryLoginLocal());
        }

        IEnumerator TryConnect()
        {
            yield return null;
        }

        #region 注册
        //username, password, initname
        public IEnumerator TryRegister(string username, string password, string init_name)
        {
            // The password is encrypted before it goes into the form data; the username and
            // display name are sent as given.
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("username", username);
            dic.Add("password", Encrypt(password));
            dic.Add("init_name", init_name);
            // Each request gets its own PackerBehaviour so requests share no response state; it is
            // destroyed once the result is read.
            PackerBehaviour packerBeh = gameObject.AddComponent<PackerBehaviour>();
            yield return packerBeh.TryWWW(dic, RigisterURL);

            // IsFinish is true only when the reply parsed, its status was 0 and its htoken
            // matched; on failure userData and isLogin stay unchanged.
            if (!packerBeh.IsFinish)
            {
                IDebug.Log("Register failed");
                Destroy(packerBeh);
            }
            else
            {
                IDebug.Log("Register success");
                string data = packerBeh.Data;
                userData = new UserData();
                // Only the id comes from the server reply; name and progress are filled locally,
                // e.g. BigScene 2 and SmallScene 5 give progress 205.
                userData.id = Convert.ToInt32(DataSaver.JsonToDictionary(data)["id"]);
                userData.init_name = init_name;
                userData.progress = (GameProgress.BigScene * 100 + GameProgress.SmallScene);
                // Saving the encrypted record lets TryLoginLocal restore the login on the next
                // start without a server call.
                DataSaver.CreateFile(UserInfoFile, Encrypt(DataSaver.ToJson(userData)));

                isLogin = true;
                IDebug.Log("Login success");

                // The upload runs as its own coroutine and is not waited on, so this coroutine
                // ends before the upload result is known.
                StartCoroutine(TryUpdate());

                Destroy(packerBeh);
                IDebug.Log("packer exit");
            }
        }
        #endregion

        #region 登陆
        public IEnumerator TryLoginServer(string userName, string password)
        {
            // With an empty name or password nothing is sent and isLogin keeps its prior value.
            if (userName != string.Empty && password != string.Empty)
            {
                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add("username", userName);
                dic.Add("password", Encrypt(password));
                PackerBehaviour packerBeh = gameObject.AddComponent<PackerBehaviour>();
                yield return packerBeh.TryWWW(dic, LoginURL);

                if (!packerBeh.IsFinish)
                {
                    // Unlike registration, a failed login clears an earlier login.
                    isLogin = false;
                    IDebug.Log("Login failed");
                }
                else
                {
                    IDebug.Log("Login Success");
                    string data = packerBeh.Data;
                    // The full server record is kept in memory, checkpoints included.
                    userData = DataSaver.FromJson<UserData>(data);
                    // Only id, name, progress and rank are copied to the saved record, so
                    // checkpoints are not written to the file.
                    UserData d = new UserData();
                    d.id = userData.id;
                    d.init_name = userData.init_name;
                    d.progress = userData.progress;
                    d.rank = userData.rank;
                    DataSaver.CreateFile(UserInfoFile, Encrypt(DataSaver.ToJson(d)));

                    isLogin = true;
                }
                Destroy(packerBeh);
            }
        }
        #endregion

        #region 从本地登陆

        public IEnumerator TryLoginLocal()
        {
            string userInfo = DataSaver.ReadFile(UserInfoFile);
            // A missing file or one of at most one character leaves the player logged out;
            // otherwise the text is decrypted and parsed without contacting the server.
            if (userInfo != null && userInfo.Length > 1)
            {
                IDebug.Log("\"" + userInfo + "\"");
                string d = Decrypt(userInfo);
                userData = DataSaver.FromJson<UserData>(d);
                isLogin = true;
            }

            yield return null;
        }
        #endregion

        #region 上传整体数据
        public IEnumerator TryUpdate()
        {
            // Built before the post, so only the steps GameProgress reports at this moment are
            // sent.
            UpdateData data = GetUpdateData();
            PackerBehaviour packerBeh = gameObject.AddComponent<PackerBehaviour>();
            yield return packerBeh.TryWWW(data, UpdateURL);

            if (!packerBeh.IsFinish)
            {
                IDebug.Log("Update failed");
            }
            else
            {
                IDebug.Log("Update success");
                // Pending data is cleared only after a confirmed reply; a failed upload does not
                // call this.
                gamePro.ClearRemoteData();
            }

            Destroy(packerBeh);
        }
        #endregion

        #region 排名
        public IEnumerator GetProgressRank()
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            // Sends the player's reached progress, e.g. scene 3-7 as 307, and reads back a rank.
            dic.Add("progress", GameProgress.BigScene * 100 + GameProgress.SmallScene);
            PackerBehaviour packerBeh = gameObject.AddComponent<PackerBehaviour>();
            yield return packerBeh.TryWWW(dic, ProgressRankURL);

            if (!packerBeh.IsFinish)
            {
                IDebug.Log("Get progress rank failed");
                // -1 marks a failed lookup; ProgressRankUI displays the number as it is.
                progressRank = -1;
            }
            else
            {
                IDebug.Log("Get progress rank success");
                string data = packerBeh.Data;
                progressRank = Convert.ToInt32(DataSaver.JsonToDictionary(data)["rank"]);
            }

            Destroy(packerBeh);
        }

        /// <summary>
        /// checkpoint is a packed scene id such as 307, and step is the player's step count in that
        /// scene.
        /// </summary>
        public IEnumerator GetSceneStepRank(int checkpoint, int step)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("checkpoint", checkpoint);
            dic.Add("step", step);
            PackerBehaviour packerBeh = gameObject.AddComponent<PackerBehaviour>();
            yield return packerBeh.TryWWW(dic, SceneStepRankURL);

            if (!packerBeh.IsFinish)
            {
                IDebug.Log("Get scene step rank failed");
                sceneStepRank = -1;
            }
            else
            {
                IDebug.Log("Get scene rank success");
                string data = packerBeh.Data;
                sceneStepRank = Convert.ToInt32(DataSaver.JsonToDictionary(data)["rank"]);
            }

            Destroy(packerBeh);
        }
        #endregion

        #region 查询榜单
        /// <summary>
        /// Posts an empty data object; the reply's data must be a JSON array of RankData.
        /// </summary>
        public IEnumerator GetProgressTop()
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            PackerBehaviour packerBeh = gameObject.AddComponent<PackerBehaviour>();
            yield return packerBeh.TryWWW(dic, ProgressTopURL);

            if (!packerBeh.IsFinish)
            {
                IDebug.Log("GetProgressTop failed");
                progressTop = null;
            }
            else
            {
                IDebug.Log("GetProgressTop success");
                string data = packerBeh.Data;
                progressTop = DataSaver.FromJson<RankData[]>(data);
            }

            Destroy(packerBeh);
        }

        public IEnumerator GetProgressArround()
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("progress", GetCurrentCheckpoint());
            PackerBehaviour packerBeh = gameObject.AddComponent<PackerBehaviour>();
            yield return packerBeh.TryWWW(dic, ProgressArroundURL);

            if (!packerBeh.IsFinish)
            {
                IDebug.Log("GetProgressArround failed");
                progressArround = null;
            }
            else
            {
                IDebug.Log("GetProgressArround success");
                string data = packerBeh.Data;
                progressArround = DataSaver.FromJson<RankArroundData>(data);
            }

            Destroy(packerBeh);
        }

        public IEnumerator GetSceneStepTop(int curCheckpoint)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("checkpoint", curCheckpoint);
            PackerBehaviour packerBeh = gameObject.AddComponent<PackerBehaviour>();
            yield return packerBeh.TryWWW(dic, SceneStepTopURL);

            if (!packerBeh.IsFinish)
            {
                IDebug.Log("GetSceneStepTop failed");
                sceneStepTop = null;
            }
            else
            {
                IDebug.Log("GetSceneStepTop success");
                string data = packerBeh.Data;
                sceneStepTop = DataSaver.FromJson<RankData[]>(data);
            }

            Destroy(packerBeh);
        }

        public IEnumerator GetSceneStepArround(int curCheckpoint, int step)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("checkpoint", curCheckpoint);
            dic.Add("step", step);
            // Reads userData, so it needs a login first; ShowRankScr waits for IsLogin before
            // calling it.
            dic.Add("user_id", userData.id);
            PackerBehaviour packerBeh = gameObject.AddComponent<PackerBehaviour>();
            yield return packerBeh.TryWWW(dic, SceneStepArroundURL);

            if (!packerBeh.IsFinish)
            {
                IDebug.Log("GetSceneStepArround failed");
                sceneStepArround = null;
            }
            else
            {
                IDebug.Log("GetSceneStepArround success");
                string data = packerBeh.Data;
                sceneStepArround = DataSaver.FromJson<RankArroundData>(data);
            }

            Destroy(packerBeh);
        }
        #endregion

        #region 数据操作
        /// <summary>
        /// Combines the user id, the packed current progress and the new and changed step records
        /// from GameProgress; either array is null when GameProgress has none.
        /// </summary>
        public UpdateData GetUpdateData()
        {
            UpdateData updateData = new UpdateData();
            updateData.user_id = userData.id;
            updateData.progress = GetCurrentCheckpoint();
            updateData.checkpoints_add = LocalToRemote(gamePro.GetNewData());
            updateData.checkpoints_update = LocalToRemote(gamePro.GetUpdateData());
            IDebug.Log(updateData);
            return updateData;
        }

        /// <summary>
        /// Maps each local record to a RemoteStepData with the same step and a packed checkpoint,
        /// e.g. BigScene 1, SmallScene 12, Step 40 gives checkpoint 112 and step 40; null or empty
        /// input gives null rather than an empty array.
        /// </summary>
        RemoteStepData[] LocalToRemote(List<LocalStepData> localData)
        {
            if (localData == null || localData.Count <= 0)
                return null;
            int len = localData.Count;
            RemoteStepData[] remoteData = new RemoteStepData[len];
            for (int i = 0; i < len; i++)
            {
                remoteData[i] = new RemoteStepData(localData[i].Step, localData[i].BigScene * 100 + localData[i].SmallScene);
            }
            return remoteData;
        }
        #endregion
        #region 加密

        public static string Encrypt(string s, string keyStr, string iv)
        {
            return AESCrypt.Encrypt(s, keyStr, iv);
        }

        /// <summary>
        /// Keeps only the text before the first '\0' character of the decrypted string, so trailing
        /// NULs after the JSON are dropped.
        /// </summary>
        public static string Decrypt(string s, string keyStr, string iv)
        {
            string text = AESCrypt.Decrypt(s, keyStr, iv);
            text = text.Substring(0, text.IndexOf('\0'));
            return text;
        }

        /// <summary>
        /// Shorthand for the fixed key and IV; used for passwords, the user file and the request
        /// and reply tokens.
        /// </summary>
        public static string Encrypt(string s)
        {
            return Encrypt(s, PackerKey, PackerIv);
        }

        public static string Decrypt(string s)
        {
            return Decrypt(s, PackerKey, PackerIv);
        }
        #endregion

        #region 数据格式转换
        /// <summary>
        /// Encoding.Default is used in both directions, so FromBase64String reverses ToBase64String
        /// on the same runtime.
        /// </summary>
        public static string ToBase64String(string code)
        {
            byte[] bytes = Encoding.Default.GetBytes(code);
            string str = Convert.ToBase64String(bytes);
            return str;
        }

        public static string FromBase64String(string code)
        {
            byte[] bytes = Convert.FromBase64String(code);
            string str = Encoding.Default.GetString(bytes);
            return str;
        }

        /// <summary>
        /// 将需要传输的对象进行Json打包
        /// </summary>
        public static string Pack(object obj)
        {
            return DataSaver.ToJson(obj);
        }

        /// <summary>
        /// 将打包后的数据转换为其对应类型的对象
        /// </summary>
        public static T Unpack<T>(string s)
        {
            return DataSaver.FromJson<T>(s);
        }
        
        /// <summary>
        /// 将字符串转换为Byte[]
        /// </summary>
        public static byte[] ToBytes(string s)
        {
            return Encoding.Default.GetBytes(s);
        }

        /// <summary>
        /// 将byte[]转换为string
        /// </summary>
        public static string ToString(byte[] bytes)
        {
            return Encoding.Default.GetString(bytes);
        }
        #endregion

        /// <summary>
        /// Whole seconds since the Unix epoch in UTC, rounded from the fractional TotalSeconds by
        /// Convert.ToInt64.
        /// </summary>
        public static string GetTimestamp()
        {
            return Convert.ToInt64(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds).ToString();
        }

        /// <summary>
        /// Every request carries token (the timestamp), htoken (its encryption) and data (the JSON
        /// payload); CheckFeedback applies the same token check to replies.
        /// </summary>
        public static WWWForm GetWWWForm(string jsonData)
        {
            WWWForm form = new WWWForm();
            string ts = GetTimestamp();
            string htoken = Encrypt(ts);

            form.AddField("token", ts);
            form.AddField("htoken", htoken);
            form.AddField("data", jsonData);
            return form;
        }
        
        #region Server function

        /// <summary>
        /// Packs the reached scene as BigScene * 100 + SmallScene, so SmallScene must stay below
        /// 100 for the values to stay distinct and ordered.
        /// </summary>
        public static int GetCurrentCheckpoint()
        {
            return (GameProgress.BigScene * 100 + GameProgress.SmallScene);
        }

        #endregion
    }
}
