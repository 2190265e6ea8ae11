// Stand-in for the Unity engine (not Unity itself): WWW makes a real HTTP request on a worker
// thread (GET, or POST of a WWWForm as application/x-www-form-urlencoded). The standard
// http_proxy variable points the hosts the game names at another server (no_proxy is honoured).
// Scene loading hands the build index to the host (Engine.SceneLoader).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }

        public byte[] data
        {
            get { return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)))); }
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        volatile bool done;
        string responseText, errorText;
        byte[] responseBytes;

        public string url { get; private set; }
        public bool isDone { get { return done; } }
        public string text { get { return done ? responseText : string.Empty; } }
        public byte[] bytes { get { return done ? responseBytes : new byte[0]; } }
        public string error { get { return done ? errorText : null; } }
        public override bool keepWaiting { get { return !done; } }

        public WWW(string url) : this(url, (byte[])null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

        WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            var thread = new Thread(() => Fetch(postData, headers)) { IsBackground = true };
            thread.Start();
        }

        void Fetch(byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(url);
                request.Proxy = ProxyFor(new Uri(url));
                // A request here gives up after 10 seconds and puts the timeout exception's
                // message in error. Unity's WWW has no such timeout.
                request.Timeout = 10000;
                if (postData != null)
                {
                    request.Method = "POST";
                    request.ContentType = headers["Content-Type"];
                    request.ContentLength = postData.Length;
                    using (var body = request.GetRequestStream()) body.Write(postData, 0, postData.Length);
                }
                using (var response = (HttpWebResponse)request.GetResponse()) Read(response);
            }
            catch (WebException ex) when (ex.Response is HttpWebResponse response)
            {
                errorText = (int)response.StatusCode + " " + response.StatusDescription;
                try { using (response) Read(response); } catch (Exception) { }
            }
            catch (Exception ex)
            {
                errorText = ex.Message;
            }
            responseText = responseText ?? string.Empty;
            responseBytes = responseBytes ?? new byte[0];
            done = true;
        }

        void Read(HttpWebResponse response)
        {
            using (var stream = response.GetResponseStream())
            using (var ms = new MemoryStream())
            {
                stream.CopyTo(ms);
                responseBytes = ms.ToArray();
            }
            responseText = Encoding.UTF8.GetString(responseBytes);
        }

        static IWebProxy ProxyFor(Uri target)
        {
            string proxy = Environment.GetEnvironmentVariable("http_proxy") ?? Environment.GetEnvironmentVariable("HTTP_PROXY");
            string noProxy = Environment.GetEnvironmentVariable("no_proxy") ?? Environment.GetEnvironmentVariable("NO_PROXY") ?? string.Empty;
            if (string.IsNullOrEmpty(proxy) || noProxy.Split(',').Any(h => h.Trim().Length > 0 && target.Host.EndsWith(h.Trim().TrimStart('.'))))
                return null;
            return new WebProxy(proxy.Contains("://") ? proxy : "http://" + proxy);
        }

        /// <summary>
        /// Dispose does nothing here, and the worker thread runs the request to its end. In Unity,
        /// Dispose aborts a request that is still in progress.
        /// </summary>
        public void Dispose() { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) { Engine.LoadScene(sceneBuildIndex); }

        /// <summary>The scene is loaded in the next frame.</summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            var op = new AsyncOperation();
            Engine.LoadSceneNextFrame(sceneBuildIndex, op);
            return op;
        }
    }
}

namespace UnityEngine.Networking
{
    /// <summary>The game names this namespace but uses WWW for its requests.</summary>
    internal static class NetworkingNamespace { }
}
