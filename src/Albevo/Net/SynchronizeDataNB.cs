/*
 * Downloads the player's saved progress once per installation, keyed by the device identifier, and
 * writes it into local game data. Once a reply has been applied, a PlayerPrefs flag is set. On
 * later runs GetWWW then returns null instead of a request.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Albevo.Net
{
    public class SynchronizeDataNB : NetBehaviour
    {
        protected override string minUrl { get { return "user/sync"; } }
        public override System.Type DataType { get { return typeof(DataNeedSend); } }

        private const string HasSyncKeyName = "HasSynchronizeData";
        protected override WWW GetWWW()
        {
            if (PlayerPrefs.HasKey(HasSyncKeyName) && PlayerPrefs.GetInt(HasSyncKeyName) == 1)
            {
                return null;
            }
            return base.GetWWW();
        }
        protected override WWWForm GetWWWForm()
        {
            // The device id is sent as encrypted JSON in the data field, the same form SendDataNB
            // uses.
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("user_id", SystemInfo.deviceUniqueIdentifier);
            string json = DataSaver.ToJson(dict);
            string encode = PackerWWW.Encrypt(json);
            WWWForm form = new WWWForm();
            form.AddField("data", encode);
            return form;
        }

        protected override void FeedbackFunc(WWW www)
        {
            // The reply is parsed and applied directly; with no data nothing happens and the flag
            // stays unset, so the next run tries again.
            string dataJson = GetDataFromWWW(www);
            if (dataJson != null)
            {
                object dataObj = GetDataFromJson(dataJson);
                OnFeedback(dataObj);
            }
        }

        protected override void OnFeedback(object dataObj)
        {
            if (dataObj == null)
            {
                return;
            }
            DataNeedSend data = dataObj as DataNeedSend;
            data.ChangeGameData();
            Debug.Log("Sync successful");
            // The flag is set only after the data has been written locally, so a reply that parses
            // to null leaves syncing enabled.
            PlayerPrefs.SetInt(HasSyncKeyName, 1);
            PlayerPrefs.Save();
        }

        [ContextMenu("Post")]
        private void ChildPost()
        {
            Post();
        }
    }
}
