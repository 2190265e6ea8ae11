// A stand-in for the game's server (not the server itself): it listens on 127.0.0.1, keeps in
// memory what clients send and answers from it, in NetData's form {"status":0,"data":...}.
// It takes plain requests and proxy-style ones (with http_proxy pointing the game's hosts here).
//   game host:  user/upload, user/sync, progress/rank, progress/top, checkpoint/rank, checkpoint/top
//   admin host: mail/add
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Albevo.Net;
using Newtonsoft.Json;

namespace GameServer
{
    public class Server
    {
        public const int TopCount = 10;
        readonly TcpListener listener;
        readonly Dictionary<string, DataNeedSend> users = new Dictionary<string, DataNeedSend>();
        public readonly List<string> Mails = new List<string>();
        /// <summary>Each request's path and form, for a look at what the game sent.</summary>
        public readonly List<KeyValuePair<string, Dictionary<string, string>>> Requests = new List<KeyValuePair<string, Dictionary<string, string>>>();

        public Server(int port = 0)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }
        public string Url { get { return "http://127.0.0.1:" + Port; } }
        public void Stop() { listener.Stop(); }

        public static void Main(string[] args)
        {
            var server = new Server(args.Length > 0 ? int.Parse(args[0]) : 8080);
            Console.WriteLine("Game server stand-in on " + server.Url + "; point the game at it with http_proxy=" + server.Url);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Stores a player's data, merged with what was stored before.</summary>
        public void Upload(DataNeedSend data)
        {
            lock (users)
            {
                if (users.TryGetValue(data.user_id, out var stored)) stored.CombineWith(data);
                else users[data.user_id] = new DataNeedSend { achievement = data.achievement, user_id = data.user_id, progress = data.progress, data = new Dictionary<string, int>(data.data) };
            }
        }

        public DataNeedSend User(string userId)
        {
            lock (users) return users.TryGetValue(userId, out var d) ? d : null;
        }

        void Accept()
        {
            while (true)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); } catch (Exception) { return; }
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        void Serve(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            {
                try
                {
                    var head = new StringBuilder();
                    while (!head.ToString().EndsWith("\r\n\r\n"))
                    {
                        int b = stream.ReadByte();
                        if (b < 0) return;
                        head.Append((char)b);
                    }
                    var lines = head.ToString().Split(new[] { "\r\n" }, StringSplitOptions.None);
                    var target = lines[0].Split(' ')[1];
                    int length = lines.Where(l => l.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
                        .Select(l => int.Parse(l.Substring(15).Trim())).FirstOrDefault();
                    var body = new byte[length];
                    for (int read = 0; read < length;) read += stream.Read(body, read, length - read);
                    var uri = new Uri(target.StartsWith("http") ? target : "http://localhost" + target);
                    var form = Parse(uri.Query.TrimStart('?'));
                    foreach (var pair in Parse(Encoding.UTF8.GetString(body))) form[pair.Key] = pair.Value;
                    string path = uri.AbsolutePath.Trim('/');
                    lock (Requests) Requests.Add(new KeyValuePair<string, Dictionary<string, string>>(path, form));
                    var reply = Encoding.UTF8.GetBytes(Answer(path, form));
                    var header = "HTTP/1.1 200 OK\r\nContent-Type: application/json; charset=utf-8\r\nContent-Length: " + reply.Length + "\r\nConnection: close\r\n\r\n";
                    var bytes = Encoding.ASCII.GetBytes(header);
                    stream.Write(bytes, 0, bytes.Length);
                    stream.Write(reply, 0, reply.Length);
                }
                catch (Exception) { }
            }
        }

        static Dictionary<string, string> Parse(string encoded)
        {
            var form = new Dictionary<string, string>();
            foreach (var pair in encoded.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string key = eq < 0 ? pair : pair.Substring(0, eq), value = eq < 0 ? "" : pair.Substring(eq + 1);
                form[Uri.UnescapeDataString(key.Replace('+', ' '))] = Uri.UnescapeDataString(value.Replace('+', ' '));
            }
            return form;
        }

        static string Reply(object data, int status = 0) { return JsonConvert.SerializeObject(new NetData { status = status, data = data }); }

        string Answer(string path, Dictionary<string, string> form)
        {
            try
            {
                lock (users)
                {
                    switch (path)
                    {
                        case "user/upload": Upload(JsonConvert.DeserializeObject<DataNeedSend>(PackerWWW.Decrypt(form["data"]))); return Reply(null);
                        case "user/sync":
                            var who = JsonConvert.DeserializeObject<Dictionary<string, string>>(PackerWWW.Decrypt(form["data"]));
                            return Reply(User(who["user_id"]));
                        case "progress/rank": return Reply(RankOf(form["user_id"], users.Values.Select(u => -u.progress)));
                        case "progress/top":
                            return Reply(users.Values.OrderByDescending(u => u.progress).Take(TopCount)
                                .Select(u => (((u.data.TryGetValue(u.progress.ToString(), out int step) ? step : 0) << 20) | u.progress).ToString()).ToArray());
                        case "checkpoint/rank":
                            string key = form["checkpoint"];
                            var mine = User(form["user_id"]);
                            if (mine == null || !mine.data.ContainsKey(key)) return Reply(null);
                            return Reply(RankOf(form["user_id"], users.Values.Where(u => u.data.ContainsKey(key)).Select(u => u.data[key]), mine.data[key]));
                        case "checkpoint/top":
                            var steps = users.Values.Where(u => u.data.ContainsKey(form["checkpoint"])).Select(u => u.data[form["checkpoint"]]).OrderBy(s => s).Take(TopCount).ToList();
                            return Reply(steps.Select((s, i) => new SceneTopInfo { rank = i + 1, step = s, minus = s - steps[0] }).ToArray());
                        case "mail/add":
                            Mails.Add(form["content"] + " <" + (form.TryGetValue("email", out var email) ? email : "") + "> game " + form["gameType"]);
                            return Reply(null);
                        default: return Reply(null, 2);
                    }
                }
            }
            catch (KeyNotFoundException) { return Reply(null, 3); }
            catch (Exception) { return Reply(null, 2); }
        }

        /// <summary>Rank among the values (smaller is better) and how many there are.</summary>
        object RankOf(string userId, IEnumerable<int> values, int? own = null)
        {
            var all = values.ToList();
            int mine = own ?? (users.TryGetValue(userId, out var u) ? -u.progress : 0);
            return new ProgressRankInfo { all_count = all.Count, rank = 1 + all.Count(v => v < mine) };
        }
    }
}
