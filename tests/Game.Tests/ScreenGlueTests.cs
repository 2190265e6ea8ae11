/*
 * Exercises the small components that link screens: exclusive groups, show/hide swaps, toggles,
 * lifecycle events, camera fitting, the first-launch wipe, the on-screen debug list and tutorial
 * pieces. xUnit creates a new instance for each test, so the constructor gives every test a fresh
 * inactive root. Components are wired with Engine.Set while the root is inactive, and activating
 * it runs their start-up code. The assertions read active flags, transforms, PlayerPrefs, files
 * under DataPath and the GUI calls that Engine records.
 */
using System.IO;
using System.Linq;
using Albevo;
using Memo;
using Memo.Generic;
using Play;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The small scripts that join the screens.</summary>
    public class ScreenGlueTests : TestBase
    {
        readonly GameObject root;

        public ScreenGlueTests()
        {
            root = new GameObject("Root");
            root.SetActive(false);
        }

        [Fact]
        public void OneMemberOfAGroupStaysOn()
        {
            // One shared tag object puts the three members in the same group.
            var tag = new GameObject("Tag");
            var members = new[] { "A", "B", "C" }.Select(n =>
            {
                var member = PlayScene.Make<ActiveController>(n, root);
                Engine.Set(member, "groupTag", tag);
                return member.gameObject;
            }).ToArray();
            root.SetActive(true);
            // When the root is activated only the last member, C, stays on. Turning on any other
            // member switches the rest off.
            Assert.Equal(new[] { false, false, true }, members.Select(m => m.activeSelf));
            members[0].SetActive(true);
            Assert.Equal(new[] { true, false, false }, members.Select(m => m.activeSelf));
            members[1].SetActive(true);
            Assert.Equal(new[] { false, true, false }, members.Select(m => m.activeSelf));
        }

        [Fact]
        public void GlueScriptsDoWhatTheirNamesSay()
        {
            var a = PlayScene.Make<Image>("A", root).gameObject;
            var b = PlayScene.Make<Image>("B", root, false).gameObject;
            var swap = PlayScene.Make<ObjActive>("Swap", root);
            Engine.Set(swap, "objsA", new[] { a });
            Engine.Set(swap, "objsB", new[] { b });
            var toggle = PlayScene.Make<Toggle>("Toggle", root);
            // The toggle is off before activation, so the linked image is hidden when the root
            // wakes, and it shows again once the toggle is turned on.
            toggle.isOn = false;
            var linked = PlayScene.Make<Image>("Linked", root).gameObject;
            Engine.Set(toggle.gameObject.AddComponent<ToggleSetactive>(), "linkObjs", new[] { linked });
            string heard = "";
            var events = PlayScene.Make<DoSthOnEnable>("Events", root);
            // Each listener appends to heard, so the final string records the order of the events.
            Engine.Get<UnityEvent>(events, "onEnable").AddListener(() => heard += "enable ");
            Engine.Get<UnityEvent>(events.gameObject.AddComponent<OnDisableEvent>(), "onDisable").AddListener(() => heard += "disable ");
            Engine.Get<UnityEvent>(events.gameObject.AddComponent<OnDestroyEvent>(), "onDestroy").AddListener(() => heard += "destroy");
            var lost = PlayScene.Make<LostEvents>("Lost", root);
            // The Animator gives AnimatorSetTrue something to set.
            lost.gameObject.AddComponent<Animator>();
            root.SetActive(true);

            Assert.False(linked.activeSelf);
            toggle.isOn = true;
            Assert.True(linked.activeSelf);
            swap.SetAFalse_SetBTrue();
            Assert.False(a.activeSelf);
            Assert.True(b.activeSelf);
            swap.SetATrue_SetBFalse();
            Assert.True(a.activeSelf);
            Assert.False(b.activeSelf);

            events.gameObject.SetActive(false);
            events.gameObject.SetActive(true);
            Object.Destroy(events.gameObject);
            Engine.Frame();
            // Activating the root gives enable, deactivating gives disable and reactivating gives
            // enable. Destroy gives disable and then destroy, and the frame is needed for the
            // destroy to take effect.
            Assert.Equal("enable disable enable disable destroy", heard);

            lost.MoveTo(new Vector3(1, 2, 3));
            Assert.Equal(new Vector3(1, 2, 3), lost.transform.position);
            lost.AnimatorSetTrue("Open");
            Assert.True(lost.GetComponent<Animator>().GetBool("Open"));
            lost.InstGameObject(Engine.Prefab("Spark"));
            Assert.Single(Object.FindObjectsOfType<Transform>(), t => t.name == "Spark(Clone)");
            // Unity destroys at the end of the frame, so a frame runs before the null check.
            lost.DestroyGameObject(a);
            Engine.Frame();
            Assert.True(a == null);
        }

        [Fact]
        public void CameraFitsTheBoardAndFramesAreSixty()
        {
            Screen.SetResolution(1080, 1920, true);
            var camera = PlayScene.Make<Camera>("Camera", root);
            PlayScene.Make<FrameManager>("Frames", root);
            var fit = PlayScene.Make<Image>("Board", root).gameObject.AddComponent<SizeFitScene>();
            // The board is 1000x1200 on a 1080x1920 screen. The board's width-to-height ratio,
            // 0.83, is larger than the screen's, 0.5625, so the width limits the fit.
            fit.GetComponent<RectTransform>().sizeDelta = new Vector2(1000, 1200);
            var back = PlayScene.Make<Image>("Background", root).GetComponent<RectTransform>();
            Engine.Set(fit, "backGround", back);
            root.SetActive(true);
            Engine.Frames(10);
            Assert.Equal(60, Application.targetFrameRate);
            // The board corner at (500,600) reaches the right edge at x=1080 and stays inside the
            // screen height. The background keeps x scale 1 and is stretched above 1 in y.
            var corner = camera.WorldToScreenPoint(new Vector3(500, 600));
            Assert.Equal(1080f, corner.x, 1);
            Assert.True(corner.y <= 1920f);
            Assert.Equal(1f, back.localScale.x);
            Assert.True(back.localScale.y > 1f);
        }

        [Fact]
        public void FirstLaunchWipesDataOnce()
        {
            Directory.CreateDirectory(Path.Combine(DataPath, "Data"));
            File.WriteAllText(Path.Combine(DataPath, "Data", "old.ev"), "old");
            PlayerPrefs.SetInt("Old", 1);
            // On the first launch ClearData removes the files under Data and the PlayerPrefs keys.
            PlayScene.Make<ClearData>("Clear", root);
            root.SetActive(true);
            Assert.False(File.Exists(Path.Combine(DataPath, "Data", "old.ev")));
            Assert.False(PlayerPrefs.HasKey("Old"));

            File.WriteAllText(Path.Combine(DataPath, "Data", "new.ev"), "new");
            PlayerPrefs.SetInt("New", 1);
            Restart();
            // The new GameObject is active, so this ClearData runs at once. After a Restart it
            // leaves the new file and key in place, which means the wipe happens only once.
            PlayScene.Make<ClearData>("Clear", new GameObject("Again"));
            Assert.True(File.Exists(Path.Combine(DataPath, "Data", "new.ev")));
            Assert.True(PlayerPrefs.HasKey("New"));
        }

        [Fact]
        public void DebugListClearsOnADoublePress()
        {
            PlayScene.Make<IDebug>("Debug", root);
            root.SetActive(true);
            IDebug.Log("first");
            IDebug.Log("second");
            Engine.Frame();
            // Each logged line is drawn as a TextArea on every GUI pass.
            Assert.Equal(new[] { "TextArea \"first\"", "TextArea \"second\"" }, Engine.GuiDraws);
            Engine.Frames(30);
            // One Space press after 30 frames keeps both lines. A second press 5 frames later
            // clears the list.
            Engine.PressKey(KeyCode.Space);
            Engine.Frame();
            Assert.Equal(2, Engine.GuiDraws.Count);
            Engine.Frames(5);
            Engine.PressKey(KeyCode.Space);
            Engine.Frame();
            Engine.Frame();
            Assert.Empty(Engine.GuiDraws);
        }

        [Fact]
        public void TutorialPiecesShowHideFadeAndGo()
        {
            var circle = PlayScene.Make<Image>("Circle", root, false).gameObject;
            var function = PlayScene.Make<TeachAnimatorFunction>("Function", root);
            Engine.Set(function, "circle", circle);
            var image = PlayScene.Make<TeachImage>("Picture", root);
            var hides = new[] { PlayScene.Make<Image>("Hide1", root).gameObject, PlayScene.Make<Image>("Hide2", root).gameObject };
            var destroy = PlayScene.Make<DestroyIt>("Got it", root);
            Engine.Set(destroy, "hide1", hides[0]);
            Engine.Set(destroy, "hide2", hides[1]);
            var notice = PlayScene.Make<Text>("Notice", root);
            notice.gameObject.AddComponent<ChangeAlphaValue>();
            Engine.Set(notice.GetComponent<ChangeAlphaValue>(), "noticeText", notice);
            root.SetActive(true);

            // instCircle shows the circle and setFalse hides it.
            function.instCircle();
            Assert.True(circle.activeSelf);
            function.setFalse();
            Assert.False(circle.activeSelf);
            // ChangeAlphaValue fades the notice below 0.1 alpha within 50 frames and brings it
            // back above 0.9 within the next 50.
            Engine.Frames(50);
            Assert.True(notice.color.a < 0.1f);
            Engine.Frames(50);
            Assert.True(notice.color.a > 0.9f);

            // XiaoShi removes both pieces. DestroyIt also removes the two objects set as hide1 and
            // hide2, and after one frame all four read as null.
            image.XiaoShi();
            destroy.XiaoShi();
            Engine.Frame();
            Assert.True(image == null && destroy == null);
            Assert.True(hides[0] == null && hides[1] == null);
        }
    }
}
