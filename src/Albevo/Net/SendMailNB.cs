/*
 * Sends a feedback message from two input fields to a mail endpoint and shows the outcome in both
 * Chinese and English. SendMail checks the content first and posts only if the check passes. The
 * reply is handled entirely in FeedbackFunc, which is why OnFeedback stays empty.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Albevo.Net
{
    public class SendMailNB : NetBehaviour
    {
        private const int GameType = 1;
        [SerializeField]
        private InputField emailField;
        [SerializeField]
        private InputField contentField;
        [SerializeField]
        private MultiLanguageText resultText;

        private string lastContent;

        /// <summary>
        /// Overrides the address so this request goes to a separate host, with minUrl appended.
        /// </summary>
        public override string URL
        {
            get
            {
                return "http://admin.example/" + minUrl;
            }
        }
        protected override string minUrl { get { return "mail/add"; } }
        public override System.Type DataType { get { return null; } }
        public void SendMail()
        {
            string content = contentField.text;
            if (string.IsNullOrEmpty(content))
            {
                resultText.SetContent("内容不能为空。", "The letter can not be empty.");
                return;
            }
            // lastContent is set only after a successful send, so a failed message can be sent
            // again unchanged while an already delivered one is refused.
            if (content == lastContent)
            {
                resultText.SetContent("不能重复发送！", "Unrepeatable!");
                return;
            }
            resultText.SetContent("正在发送……", "Sending...");
            Post();
        }
        protected override WWWForm GetWWWForm()
        {
            WWWForm form = new WWWForm();
            form.AddField("content", contentField.text);
            // The email field is optional in the inspector; without it, only the content and the
            // game type are sent.
            if (emailField != null)
            {
                form.AddField("email", emailField.text);

            }
            form.AddField("gameType", GameType);
            return form;
        }

        protected override void FeedbackFunc(WWW www)
        {
            string data = GetDataFromWWW(www);
            if (data != null)
            {
                resultText.SetContent("发送成功！", "Send successfully!");
                lastContent = contentField.text;
            }
            else
            {
                resultText.SetContent("发送失败！请检查您的网络。", "Send failed! Please check your network.");
            }
        }
        protected override void OnFeedback(object dataObj)
        {
        }
    }
}
