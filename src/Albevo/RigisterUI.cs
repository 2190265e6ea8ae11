/*
 * Registration and login form: each button handler checks the inputs locally, then runs a
 * coroutine that calls AlbevoPacker and reports the outcome, read from IsLogin, in errorText.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace Albevo
{
    /// <summary>
    /// 注册界面上的总控制
    /// </summary>
    public class RigisterUI : RankUI
    {
        [SerializeField]
        InputField nickNameText;
        [SerializeField]
        InputField passwordText;
        [SerializeField]
        Text errorText;
        
        public void Rigister()
        {
            // Stops any earlier attempt's coroutine so its message no longer updates errorText.
            StopAllCoroutines();
            errorText.text = string.Empty;
            string nickName = nickNameText.text;
            string password = passwordText.text;
            // Checks run in order: empty name, password under six characters, then no network; the
            // first that fails shows its message and nothing is sent.
            if (nickName == string.Empty)
            {
                errorText.text = "你的名字呢？";
                return;
            }
            if (passwordText.text.Length < 6)
            {
                errorText.text = "密码至少6位";
                return;
            }

            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                errorText.text = "网络无连接";
                return;
            }

            StartCoroutine(RigisterCor(nickName, password));
        }

        IEnumerator RigisterCor(string nickname, string password)
        {
            errorText.text = "注册中...";
	        // The nickname is sent as both the login username and the display name.
	        yield return Packer.TryRegister(nickname, password, nickname);
            // Success is read from IsLogin, as TryRegister returns no result.
            if (!Packer.IsLogin)
            {
                errorText.text = "注册失败";
                yield break;
            }
            else
            {
                errorText.text = "注册成功！已自动登录！";
                yield break;
            }
        }

        /// <summary>
        /// Same checks as Rigister, including the six-character password minimum.
        /// </summary>
        public void Login()
        {
            StopAllCoroutines();
            errorText.text = string.Empty;
            string nickName = nickNameText.text;
            string password = passwordText.text;
            if (nickName == string.Empty)
            {
                errorText.text = "你的名字呢？";
                return;
            }
            if (passwordText.text.Length < 6)
            {
                errorText.text = "密码至少6位";
                return;
            }

            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                errorText.text = "网络无连接";
                return;
            }

            StartCoroutine(LoginCor(nickName, password));
        }

        IEnumerator LoginCor(string nickname, string password)
        {
            errorText.text = "登陆中...";
            // TryLoginServer clears IsLogin on a failed reply, so this check reflects this
            // attempt.
            yield return Packer.TryLoginServer(nickname, password);
            if (!Packer.IsLogin)
            {
                errorText.text = "登陆失败";
                yield break;
            }
            else
            {
                errorText.text = "登陆成功！";
                yield break;
            }
        }
    }
}
