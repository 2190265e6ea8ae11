/*
 * Tests the online behaviours against GameServer.Server. The constructor points http_proxy at the
 * server's Url, and Dispose clears it. The server records each request as a path with its form
 * values and lets tests seed or read stored players through Upload and User. WaitFor pumps frames
 * until a reply has had its effect, and the helpers build top lists, players and the last upload.
 * Tests cover uploads that send only changes and retry after failure, the finish-screen rank,
 * merging, a one-time sync, rank and top screens with their cached fallback, the level under the
 * centre, mail, reply status, percent and Roman numerals.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using Albevo;
using Albevo.Net;
using Dalrero.RollingPharaoh;
using Newtonsoft.Json;
using Play;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The online jobs, against the server stand-in on a free loopback port.</summary>
    public class NetTests : TestBase
    {
        /// <summary>
        /// Each test gets its own server instance, stopped in Dispose.
        /// </summary>
        readonly GameServer.Server server = new GameServer.Server();
        readonly GameObject root;

        public NetTests()
        {
            Environment.SetEnvironmentVariable("http_proxy", server.Url);
            root = new GameObject("Root");
            root.SetActive(false);
            PlayScene.Make<GameDataManager>("Data", root);
            PlayScene.Make<GameProgress>("Progress", root);
            PlayScene.Make<ScenesData>("Scenes", root);
        }

        /// <summary>
        /// Stops the server and clears the proxy before TestBase tears down.
        /// </summary>
        public override void Dispose()
        {
            server.Stop();
            Environment.SetEnvironmentVariable("http_proxy", null);
            base.Dispose();
        }

        /// <summary>
        /// Polls up to 10 seconds, one frame and a 5 ms sleep per turn. A failure message carries
        /// the last 15 log entries. After success it runs two more frames before returning, so
        /// asserts follow the completed step.
        /// </summary>
        static void WaitFor(Func<bool> condition)
        {
            var clock = Stopwatch.StartNew();
            while (!condition() && clock.ElapsedMilliseconds < 10000) { Engine.Frame(); System.Threading.Thread.Sleep(5); }
            Assert.True(condition(), string.Join("\n", Engine.Log.Skip(Math.Max(0, Engine.Log.Count - 15)).Select(l => l.Key + " " + l.Value)));
            Engine.Frames(2);
        }

        /// <summary>
        /// Counts under a lock on the request list, the same object LastUpload locks.
        /// </summary>
        int RequestsTo(string path) { lock (server.Requests) return server.Requests.Count(r => r.Key == path); }

        DataNeedSend LastUpload()
        {
            // Takes the newest user/upload request, decrypts its "data" field with PackerWWW and
            // parses it as DataNeedSend. Last throws if no upload was made.
            lock (server.Requests) return JsonConvert.DeserializeObject<DataNeedSend>(PackerWWW.Decrypt(server.Requests.Last(r => r.Key == "user/upload").Value["data"]));
        }

        static Text Label(string name, GameObject parent) { return PlayScene.Make<Text>(name, parent); }

        /// <summary>A top list with its grid and a row prefab of three texts.</summary>
        T TopList<T>(out RectTransform grid) where T : NetBehaviour
        {
            var top = PlayScene.Make<T>(typeof(T).Name, root);
            grid = Label("Grid", root).GetComponent<RectTransform>();
            var item = Engine.Prefab("TopItem").AddComponent<RankTopItem>();
            Engine.Set(item, "itemTexts", new[] { "A", "B", "C" }.Select(n =>
            {
                var text = new GameObject(n).AddComponent<Text>();
                text.transform.SetParent(item.transform);
                return text;
            }).ToArray());
            Engine.Set(top, "gridLayoutTran", grid);
            Engine.Set(top, "rankTopItemPrefab", item);
            return top;
        }

        /// <summary>
        /// Builds a player whose achievement is 0 and whose data maps level ids to steps. A
        /// repeated level id makes ToDictionary throw.
        /// </summary>
        static DataNeedSend Player(string id, int progress, params (string level, int step)[] steps)
        {
            return new DataNeedSend { user_id = id, progress = progress, achievement = 0, data = steps.ToDictionary(s => s.level, s => s.step) };
        }

        [Fact]
        public void UploadCarriesOnlyNewOrBetterSteps()
        {
            root.SetActive(true);
            GameDataManager.SetSceneStep(1001, 5, 3);
            GameDataManager.SetSceneStep(1002, 7, 2);
            GameProgress.Instance.SaveProgress(1002);
            var send = PlayScene.Make<SendDataNB>("Send", root);
            // Activation alone uploads. The stored achievement of 5 is the star sum 3 + 2 of the
            // two levels.
            WaitFor(() => PlayerPrefs.HasKey("Net_Albevo.Net.SendDataNB_HasSend"));
            var stored = server.User(DeviceId);
            Assert.Equal(new Dictionary<string, int> { { "1001", 5 }, { "1002", 7 } }, stored.data);
            Assert.Equal(1002, stored.progress);
            Assert.Equal(5, stored.achievement);

            // Nothing changed since the last upload, so the second upload carries an empty step
            // map.
            send.Post();
            WaitFor(() => RequestsTo("user/upload") == 2);
            Assert.Empty(LastUpload().data);

            // 1001 improves from 5 to 4 and is sent; 1002 worsens from 7 to 9 and is not.
            GameDataManager.SetSceneStep(1001, 4, 3);
            GameDataManager.SetSceneStep(1002, 9, 1);
            send.Post();
            WaitFor(() => RequestsTo("user/upload") == 3);
            Assert.Equal(new Dictionary<string, int> { { "1001", 4 } }, LastUpload().data);
            Assert.Equal(4, server.User(DeviceId).data["1001"]);

            // Sent while the server is unreachable, the level goes with the next upload.
            WaitFor(() => send.GetComponent<WWWBehaviour>() == null);
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:1");
            GameDataManager.SetSceneStep(1003, 6, 2);
            send.Post();
            WaitFor(() => Engine.Log.Any(l => l.Value.StartsWith("www.error")));
            Environment.SetEnvironmentVariable("http_proxy", server.Url);
            send.Post();
            WaitFor(() => RequestsTo("user/upload") == 4);
            Assert.Equal(new Dictionary<string, int> { { "1003", 6 } }, LastUpload().data);
            NoExceptions();
        }

        [Fact]
        public void FinishScreenRanksThePlayerAfterTheUpload()
        {
            // Two devices, each with its own data path and device id after Restart, finish 1-1 in
            // 1 and 2 steps. They rank 1 and 2, and each finish posts exactly one rank request.
            foreach (var (id, steps) in new[] { ("1111111111111111-one-step", 1), ("2222222222222222-two-steps", 2) })
            {
                Restart();
                Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", System.IO.Path.Combine(DataPath, id));
                Environment.SetEnvironmentVariable("UNITY_DEVICE_ID", id);
                var scene = StartLevel("1-1");
                if (steps == 2) scene.Tap(1, 1);
                scene.Tap(2, 2);
                Assert.Contains(string.Format("rank: {0}, best step: {0}", steps), scene.Describe());
            }
            Assert.Equal(2, RequestsTo("checkpoint/rank"));
            NoExceptions();
        }

        [Fact]
        public void SentDataMergesKeepingTheBest()
        {
            var sent = Player("a", 1002, ("1001", 5), ("1002", 7));
            // Merging keeps the lower step for each level (5 over 6), adds new levels and keeps
            // the higher progress (1002 over 1001). A later 3 steps for 1002 replaces 7, and
            // progress rises to 2001.
            sent.CombineWith(Player("a", 1001, ("1001", 6), ("1003", 2)));
            Assert.Equal(1002, sent.progress);
            Assert.Equal(new Dictionary<string, int> { { "1001", 5 }, { "1002", 7 }, { "1003", 2 } }, sent.data);
            sent.CombineWith(Player("a", 2001, ("1002", 3)));
            Assert.Equal(2001, sent.progress);
            Assert.Equal(3, sent.data["1002"]);
        }

        [Fact]
        public void SyncAppliesTheServersDataOnce()
        {
            server.Upload(Player(DeviceId, 1003, ("1001", 2), ("1002", 3)));
            PlayScene.Make<SynchronizeDataNB>("Sync", root);
            root.SetActive(true);
            // The server's progress and steps replace the local ones, and level 1001 also gets 1
            // star.
            WaitFor(() => PlayerPrefs.GetInt("HasSynchronizeData") == 1);
            Assert.Equal(1003, GameProgress.SceneIndex);
            Assert.Equal(2, GameDataManager.Data.GetLevelStep(1001));
            Assert.Equal(1, GameDataManager.Data.GetLevelStar(1001));
            Assert.Equal(3, GameDataManager.Data.GetLevelStep(1002));

            // After Restart, the stored HasSynchronizeData flag stops a second sync, so only one
            // user/sync request is ever made.
            Restart();
            var again = new GameObject("Root");
            PlayScene.Make<GameDataManager>("Data", again);
            PlayScene.Make<SynchronizeDataNB>("Sync", again);
            Engine.Frames(5);
            Assert.Equal(1, RequestsTo("user/sync"));
            NoExceptions();
        }

        [Fact]
        public void RankScreensShowTheServersAnswerAndTheLastOneWhenItIsDown()
        {
            server.Upload(Player("first", 2002, ("2002", 3), ("1001", 3)));
            server.Upload(Player("third", 1001, ("1001", 5)));
            server.Upload(Player(DeviceId, 1003, ("1001", 4)));
            var rankTexts = new[] { "Rank", "Percent", "Achievement" }.Select(n => Label(n, root)).ToArray();
            var progressRank = PlayScene.Make<ProgressRankNB>("ProgressRank", root);
            Engine.Set(progressRank, "rankText", rankTexts[0]);
            Engine.Set(progressRank, "rankPercentText", rankTexts[1]);
            Engine.Set(progressRank, "achievementText", rankTexts[2]);
            TopList<ProgressTopNB>(out var grid);
            root.SetActive(true);
            GameDataManager.SetSceneStep(1001, 4, 2);

            // Local progress 1003 puts the device second of three; achievement shows the local 2
            // stars. Progress ids appear as numerals, 2002 as "II-II" and 1003 as "I-III". The
            // grid height becomes 600 for three rows.
            WaitFor(() => rankTexts[0].text != "" && grid.childCount == 3);
            Assert.Equal("2", rankTexts[0].text);
            Assert.Contains("50", rankTexts[1].text);
            Assert.Equal("2", rankTexts[2].text);
            Assert.Equal(new[] { "1", "II-II", "3" }, grid.GetChild(0).GetComponentsInChildren<Text>().Select(t => t.text));
            Assert.Equal(new[] { "2", "I-III", "0" }, grid.GetChild(1).GetComponentsInChildren<Text>().Select(t => t.text));
            Assert.Equal(600f, grid.sizeDelta.y);

            // With the server stopped, re-enabling the rank screen shows "2" again, the last
            // answer it received.
            server.Stop();
            rankTexts[0].text = "";
            progressRank.gameObject.SetActive(false);
            progressRank.gameObject.SetActive(true);
            WaitFor(() => rankTexts[0].text != "");
            Assert.Equal("2", rankTexts[0].text);
            NoExceptions();
        }

        [Fact]
        public void LevelRankAndTopFollowTheChosenLevel()
        {
            server.Upload(Player("a", 1002, ("1001", 3)));
            server.Upload(Player("b", 1002, ("1001", 5), ("2002", 9)));
            server.Upload(Player(DeviceId, 1001, ("1001", 4)));
            var texts = new[] { "Rank", "Percent", "Step", "Scene" }.Select(n => Label(n, root)).ToArray();
            var rank = PlayScene.Make<SceneRankNB>("SceneRank", root);
            foreach (var (field, text) in new[] { "rankText", "rankPercentText", "stepText", "sceneText" }.Zip(texts, (f, t) => (f, t)))
                Engine.Set(rank, field, text);
            var top = TopList<SceneTopNB>(out var grid);
            root.SetActive(true);
            GameDataManager.SetSceneStep(1001, 4, 2);

            // The device's 4 steps on 1001 fall between 3 and 5, so it ranks 2 of 3 on that level.
            WaitFor(() => texts[0].text == "2" && grid.childCount == 3);
            Assert.Equal("4", texts[2].text);
            Assert.Equal("I-1", texts[3].text);
            Assert.Equal(new[] { "1", "3", "0" }, grid.GetChild(0).GetComponentsInChildren<Text>().Select(t => t.text));
            Assert.Equal(new[] { "3", "5", "2" }, grid.GetChild(2).GetComponentsInChildren<Text>().Select(t => t.text));

            // No player has steps on 1002, so rank and step read "???" while the level name moves
            // to "I-2".
            rank.NextCheckpoint();
            WaitFor(() => texts[0].text == "???");
            Assert.Equal("???", texts[2].text);
            Assert.Equal("I-2", texts[3].text);
            // The only stored 9 steps belong to 2002, so going back from 1001 lands on 2002, with
            // one row.
            top.PreCheckpoint();
            WaitFor(() => grid.childCount == 1);
            Assert.Equal(new[] { "1", "9", "0" }, grid.GetChild(0).GetComponentsInChildren<Text>().Select(t => t.text));
            NoExceptions();
        }

        [Fact]
        public void LevelThatSettlesAtTheCentrePostsBothRequests()
        {
            PlayScene.Make<UnityEngine.EventSystems.EventSystem>("EventSystem", root);
            var camera = PlayScene.Make<Camera>("Camera", root);
            camera.orthographicSize = Screen.height / 2f;
            var scroll = PlayScene.Make<AlbevoScrollRect>("Scroll", root);
            // maxValue 400 over divNum 5 places levels 100 apart: 0, 100, 200, 300 and 400.
            Engine.Set(scroll, "maxValue", 400f);
            Engine.Set(scroll, "divNum", 5);
            Engine.Set(scroll, "canScroll", false);
            var levels = scroll.gameObject.AddComponent<RankLevelLayout>();
            var itemPrefab = Engine.Prefab("Level");
            itemPrefab.AddComponent<Text>();
            Engine.Set(levels, "itemPrefab", itemPrefab.AddComponent<RankLevelItem>());
            Engine.Set(levels, "scrollRect", scroll);
            Engine.Set(levels, "centerTran", PlayScene.Make<Image>("Centre", root).transform);
            var rank = PlayScene.Make<SceneRankNB>("Rank", root);
            var top = PlayScene.Make<SceneTopNB>("Top", root);
            // With PostOnEnable off, the rank and top requests come only from the layout when a
            // level settles at the centre.
            Engine.Set(rank, "PostOnEnable", false);
            Engine.Set(top, "PostOnEnable", false);
            Engine.Set(top, "gridLayoutTran", Label("Grid", root).GetComponent<RectTransform>());
            Engine.Set(levels, "sceneRankNB", rank);
            Engine.Set(levels, "sceneTopNB", top);
            scroll.OnValueChanged.AddListener(levels.MoveTo);
            root.SetActive(true);
            WaitFor(() => RequestsTo("checkpoint/rank") == 1 && RequestsTo("checkpoint/top") == 1);
            Assert.Equal("1001", server.Requests.Last(r => r.Key == "checkpoint/top").Value["checkpoint"]);

            // A drag of 130 pixels settles at 100, the second level, 1002. Both requests are
            // posted again, and the centred item turns white while the others stay black.
            Engine.Drag(scroll.gameObject, new Vector2(540, 900), new Vector2(670, 900));
            WaitFor(() => RequestsTo("checkpoint/rank") == 2 && RequestsTo("checkpoint/top") == 2 && scroll.CurValue == 100f);
            Assert.Equal("1002", server.Requests.Last(r => r.Key == "checkpoint/rank").Value["checkpoint"]);
            Assert.Equal("1002", server.Requests.Last(r => r.Key == "checkpoint/top").Value["checkpoint"]);
            Assert.Equal(Color.white, levels.transform.GetChild(1).GetComponent<Text>().color);
            Assert.Equal(Color.black, levels.transform.GetChild(0).GetComponent<Text>().color);
            NoExceptions();
        }

        [Fact]
        public void MailIsCheckedSentOnceAndReportsFailure()
        {
            var result = Label("Result", root);
            var mail = PlayScene.Make<SendMailNB>("Mail", root);
            var content = PlayScene.Make<InputField>("Content", root);
            Engine.Set(mail, "PostOnEnable", false);
            Engine.Set(mail, "contentField", content);
            Engine.Set(mail, "emailField", PlayScene.Make<InputField>("Email", root));
            Engine.Set(mail, "resultText", result.gameObject.AddComponent<MultiLanguageText>());
            root.SetActive(true);
            Engine.Frame();
            // Empty content is refused before any request is made. A sent letter is refused again
            // as "Unrepeatable!". With the server stopped, a new letter reports the network
            // failure.
            mail.SendMail();
            Assert.Equal("The letter can not be empty.", result.text);
            content.text = "The undo button is great";
            mail.SendMail();
            WaitFor(() => result.text == "Send successfully!");
            Assert.Equal("The undo button is great <> game 1", server.Mails.Single());
            mail.SendMail();
            Assert.Equal("Unrepeatable!", result.text);
            server.Stop();
            content.text = "Another letter";
            mail.SendMail();
            WaitFor(() => result.text == "Send failed! Please check your network.");

            var chinese = Label("Chinese", root);
            chinese.text = "\u4e2d";
            // Given two versions, SetContent shows its first argument for this label's current
            // text.
            chinese.gameObject.AddComponent<MultiLanguageText>().SetContent("\u5185\u5bb9\u4e0d\u80fd\u4e3a\u7a7a\u3002", "The letter can not be empty.");
            Assert.Equal("\u5185\u5bb9\u4e0d\u80fd\u4e3a\u7a7a\u3002", chinese.text);
        }

        [Fact]
        public void ReplyStatusDecidesWhetherThereIsData()
        {
            // GetDataFromWWW is private and static, so it is reached through reflection and read
            // once the request is done.
            var read = typeof(NetBehaviour).GetMethod("GetDataFromWWW", BindingFlags.NonPublic | BindingFlags.Static);
            Func<WWW, string> data = www =>
            {
                WaitFor(() => www.isDone);
                return (string)read.Invoke(null, new object[] { www });
            };
            var form = new WWWForm();
            form.AddField("checkpoint", 1001);
            // A top list with a checkpoint comes back as an empty JSON array, and a mail add as an
            // empty string. A rank request with no form, an unknown path or a stopped server all
            // give null.
            Assert.Equal("[]", data(new WWW("http://game.example/checkpoint/top", form)));
            Assert.Equal("", data(new WWW("http://admin.example/mail/add?content=a&gameType=1")));
            Assert.Null(data(new WWW("http://game.example/progress/rank")));
            Assert.Null(data(new WWW("http://game.example/no/such")));
            server.Stop();
            Assert.Null(data(new WWW("http://game.example/progress/top")));
        }

        [Fact]
        public void RankPercentAndNumeralsHoldAtTheirEnds()
        {
            // The expected percents match (all_count - rank) / (all_count - 1) clamped to 0 to 1,
            // with a single player at 1: rank 3 of 5 gives 2/4 = 0.5, and rank 9 of 5 clamps to 0.
            Assert.Equal(1f, new ProgressRankInfo { all_count = 1, rank = 1 }.RankBitPercent);
            Assert.Equal(1f, new ProgressRankInfo { all_count = 5, rank = 1 }.RankBitPercent);
            Assert.Equal(0f, new ProgressRankInfo { all_count = 5, rank = 5 }.RankBitPercent);
            Assert.Equal(0.5f, new SceneRankInfo { all_count = 5, rank = 3 }.RankBitPercent);
            Assert.Equal(0f, new SceneRankInfo { all_count = 5, rank = 9 }.RankBitPercent);
            // 3999 is the largest value written in numerals; 4000 and 0 both give "O".
            Assert.Equal("MCMXCIV", MyMathf.ToRomanNumerals(1994));
            Assert.Equal("MMMCMXCIX", MyMathf.ToRomanNumerals(3999));
            Assert.Equal("O", MyMathf.ToRomanNumerals(4000));
            Assert.Equal("O", MyMathf.ToRomanNumerals(0));
            Assert.Equal(14, MyMathf.GetRomanValue("XIV"));
            Assert.Equal(18, MyMathf.GetRomanValue("XVIII"));
            Assert.Equal(0, MyMathf.GetRomanValue("XIX"));
        }
    }
}
