using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Albevo;
using Play;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Each test starts a new run of the game: a fresh data folder, an empty engine, and the
    /// scripts' statics back at their first values.
    /// </summary>
    public abstract class TestBase : IDisposable
    {
        public const string DeviceId = "0123456789abcdef-test-device-fedcba9876543210";
        protected readonly string DataPath;

        protected TestBase()
        {
            DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", DataPath);
            Environment.SetEnvironmentVariable("UNITY_DEVICE_ID", DeviceId);
            Restart();
        }

        /// <summary>Quits and starts the game again: the engine and statics reset, the saved files stay.</summary>
        protected static void Restart()
        {
            Engine.Reset();
            // Static constructors run again; readonly statics keep their objects, as compiled code
            // may hold them, and the compiler's own lambda caches are left alone.
            foreach (var type in typeof(GameDataManager).Assembly.GetTypes())
            {
                if (type.ContainsGenericParameters || type.FullName.Contains("<")) continue;
                var fields = type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(f => !f.IsLiteral).ToList();
                var kept = fields.Where(f => f.IsInitOnly).Select(f => new { f, value = f.GetValue(null) }).ToList();
                foreach (var field in fields)
                    if (!field.IsInitOnly && !field.FieldType.IsValueType) field.SetValue(null, null);
                type.TypeInitializer?.Invoke(null, null);
                foreach (var k in kept) k.f.SetValue(null, k.value);
            }
        }

        /// <summary>Builds the example's scene, saves the progress given, and starts the level.</summary>
        protected static PlayScene StartLevel(string level, int progress = 0)
        {
            var scene = PlayScene.Build();
            if (progress > 0) GameProgress.Instance.SaveProgress(progress);
            Assert.True(scene.Click(level));
            Assert.True(scene.Click("Start"));
            return scene;
        }

        /// <summary>A 7 x 4 board of blank tiles, to be coloured before its first frame, with a ball prefab for each colour.</summary>
        protected static Sixangles MakeBoard(GameObject root, ButtonListening.ListenEvent listen, params ColorList.ColorStyle[] colours)
        {
            var board = PlayScene.Make<Sixangles>("Board", root);
            board.listenEvent = listen;
            board.newArrayByRC(7, 4);
            board.GetComponent<ColorList>().list = colours.Select(c =>
            {
                var ball = Engine.Prefab(c.ToString());
                ball.AddComponent<Button>();
                return new ColorList.PrefabOfStyle { color = c, prefab = ball };
            }).ToList();
            return board;
        }

        protected static T Add<T>(string name, Transform parent = null) where T : Component
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent);
            return go.AddComponent<T>();
        }

        protected static void NoExceptions()
        {
            Assert.Empty(Engine.Exceptions);
        }

        public virtual void Dispose()
        {
            Engine.Reset();
            try { Directory.Delete(DataPath, true); } catch (IOException) { }
        }
    }
}
