/*
 * Tests the small menu components one at a time. Each test builds under the shared inactive root,
 * which holds an EventSystem and a GameDataManager. Private fields are set through Engine.Set
 * before activation, so start-up code sees a complete setup. The tests cover sound on and off with
 * named clips, language switching, help pages, nested scroll views, the Escape stack and Android
 * back key, messages with scene loading, and payment. Tests that change static hooks, environment
 * variables or the shared PayManager put them back before ending.
 */
using System.Linq;
using Albevo;
using Dalrero.Generic;
using Dalrero.Generic.Payment;
using Dalrero.Generic.Tools;
using Dalrero.RollingPharaoh;
using Play;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The menus' jobs: sound, language, help pages, back key, messages and payment.</summary>
    public class MenuGlueTests : TestBase
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test starts from its own fresh root.
        /// </summary>
        readonly GameObject root;

        public MenuGlueTests()
        {
            root = new GameObject("Root");
            root.SetActive(false);
            PlayScene.Make<EventSystem>("EventSystem", root);
            PlayScene.Make<GameDataManager>("Data", root);
        }

        /// <summary>
        /// Registers seven named one-sample clips, mono at 44100 Hz. It returns the AudioSource so
        /// a test can read which clip is set and whether it plays.
        /// </summary>
        static AudioSource Audio(GameObject root)
        {
            var audio = PlayScene.Make<AudioData>("Audio", root);
            var source = audio.gameObject.AddComponent<AudioSource>();
            Engine.Set(audio, "audioSource", source);
            Engine.Set(audio, "audioList", new[] { "Button", "Undo", "ClickBall1", "ClickBall2", "ClickBall3", "ClickBall4", "ClickBall5" }
                .Select(n => new AudioData.OneAudio { audioName = n, audioClip = AudioClip.Create(n, 1, 1, 44100, false) }).ToList());
            return source;
        }

        [Fact]
        public void SoundSwitchesSavesAndPlaysNamedClips()
        {
            // Builds the audio list and a SoundControl under the given parent, then runs one frame
            // after activation so start-up code applies the saved sound setting.
            SoundControl Scene(GameObject parent)
            {
                Audio(parent);
                var sound = PlayScene.Make<Image>("Sound", parent).gameObject.AddComponent<SoundControl>();
                Engine.Set(sound, "normalSprite", PlayScene.Art("On"));
                Engine.Set(sound, "disabledSprite", PlayScene.Art("Off"));
                parent.SetActive(true);
                Engine.Frame();
                return sound;
            }
            var control = Scene(root);
            // Toggling once mutes the listener (volume 0) and swaps in the "Off" sprite.
            control.closeOrOpenSound_img();
            Assert.Equal(0f, AudioListener.volume);
            Assert.Equal("Off", control.GetComponent<Image>().sprite.name);
            // After Restart, a fresh root reads audioOpen back as false and starts muted. The
            // setting therefore survives a restart, and toggling again restores volume 1 and the
            // "On" sprite.
            Restart();
            var again = new GameObject("Again");
            again.SetActive(false);
            PlayScene.Make<EventSystem>("EventSystem", again);
            PlayScene.Make<GameDataManager>("Data", again);
            control = Scene(again);
            Assert.False(GameDataManager.Data.audioOpen);
            Assert.Equal(0f, AudioListener.volume);
            control.closeOrOpenSound_img();
            Assert.Equal(1f, AudioListener.volume);
            Assert.True(GameDataManager.Data.audioOpen);
            Assert.Equal("On", control.GetComponent<Image>().sprite.name);

            var source = again.GetComponentInChildren<AudioSource>();
            // "ClickBall" has no clip of its own, yet playAudio finds one of ClickBall1 to
            // ClickBall5 and starts it. An unknown name returns false.
            Assert.True(AudioData.playAudio("ClickBall"));
            Assert.Matches("^ClickBall[1-5]$", source.clip.name);
            Assert.True(source.isPlaying);
            Assert.False(AudioData.playAudio("NoSuchClip"));
            var button = PlayScene.Make<AudioButton>("Click", again);
            // With a 0.5 delay, the button's "Undo" has not replaced the ClickBall clip after 20
            // frames, but it has after 40.
            Engine.Set(button, "clipName", "Undo");
            Engine.Set(button, "delayTime", 0.5f);
            Engine.Click(button.gameObject);
            Engine.Frames(20);
            Assert.StartsWith("ClickBall", source.clip.name);
            Engine.Frames(20);
            Assert.Equal("Undo", source.clip.name);

            // With the listener at volume 1, a freshly enabled AudioTheSame turns audioOpen back
            // to true within one frame.
            GameDataManager.Data.audioOpen = false;
            Engine.Set(PlayScene.Make<AudioTheSame>("Same", again), "gameDataManager", GameDataManager.Instance);
            Engine.Frame();
            Assert.True(GameDataManager.Data.audioOpen);
            NoExceptions();
        }

        [Fact]
        public void LanguageChangesEveryTextImageAndObject()
        {
            root.SetActive(true);
            // Made inactive, with false, so both language entries are filled before the component
            // first shows a value. Entry 0 is what appears on activation.
            var text = PlayScene.Make<LanguageText>("Title", root, false);
            text.Data[0].text = "\u5f00\u59cb";
            text.Data[1].text = "Start";
            var image = PlayScene.Make<LanguageImage>("Logo", root, false);
            image.Data[0].sprite = PlayScene.Art("LogoZh");
            image.Data[1].sprite = PlayScene.Art("LogoEn");
            var obj = PlayScene.Make<LanguageObject>("Notes", root, false);
            obj.Data[0].obj = PlayScene.Make<Text>("Zh", root).gameObject;
            obj.Data[1].obj = PlayScene.Make<Text>("En", root).gameObject;
            foreach (var item in new Component[] { text, image, obj }) item.gameObject.SetActive(true);
            Assert.Equal("\u5f00\u59cb", text.GetComponent<Text>().text);

            // One ShowEnglish call updates components that are already enabled: text, sprite, and
            // which of the two objects is active.
            LanguageManager.ShowEnglish();
            Assert.Equal(SystemLanguage.English, LanguageManager.CurLanguage);
            Assert.Equal("Start", text.GetComponent<Text>().text);
            Assert.Equal("LogoEn", image.GetComponent<Image>().sprite.name);
            Assert.True(obj.Data[1].obj.activeSelf);
            Assert.False(obj.Data[0].obj.activeSelf);

            LanguageManager.ShowChinese();
            Assert.Equal("\u5f00\u59cb", text.GetComponent<Text>().text);
            Assert.Equal("LogoZh", image.GetComponent<Image>().sprite.name);
            Assert.True(obj.Data[0].obj.activeSelf);
        }

        /// <summary>
        /// Records the messages a scroll view sends to its own GameObject, in the order they
        /// arrive.
        /// </summary>
        class DragRecorder : MonoBehaviour
        {
            public string heard = "";
            void OnBeginDragging() { heard += "begin "; }
            void OnDragging() { heard += "drag "; }
            void OnRelease() { heard += "release"; }
        }

        [Fact]
        public void HelpPagesTurnByButtonsAndDrags()
        {
            var pages = PlayScene.Make<ScrollRect>("Help", root);
            pages.content = PlayScene.Make<Image>("Content", pages.gameObject).GetComponent<RectTransform>();
            // Content 1100 wide gives eleven pages, labelled "01/11" to "11/11".
            pages.content.sizeDelta = new Vector2(1100, 100);
            var help = pages.gameObject.AddComponent<HelpMenuScrollRect>();
            help.pageText = PlayScene.Make<Text>("Page", root);
            root.SetActive(true);
            Engine.Frame();
            help.OnClickRight();
            help.OnClickRight();
            // Two right clicks reach page 3, whose position is 2 of 10 gaps, 0.2, once the 120
            // frames of movement end.
            Assert.Equal("03/11", help.pageText.text);
            Engine.Frames(120);
            Assert.Equal(0.2f, pages.horizontalNormalizedPosition, 3);
            help.OnClickLeft();
            Assert.Equal("02/11", help.pageText.text);
            Engine.Frames(120);

            // A 10-pixel leftward drag turns forward a page; the following 1-pixel rightward drag
            // leaves the page at 3.
            Engine.Drag(pages.gameObject, new Vector2(600, 500), new Vector2(590, 500));
            Engine.Frames(8);
            Assert.Equal("03/11", help.pageText.text);
            Engine.Frames(120);
            Engine.Drag(pages.gameObject, new Vector2(600, 500), new Vector2(601, 500));
            Engine.Frames(8);
            Assert.Equal("03/11", help.pageText.text);
            // Nine more clicks from page 3 would pass page 11, but the label stops at "11/11".
            for (int i = 0; i < 9; i++) help.OnClickRight();
            Assert.Equal("11/11", help.pageText.text);
        }

        [Fact]
        public void InnerScrollViewPassesDragsOnAndSendsItsMessages()
        {
            var outer = PlayScene.Make<MyScrollRect>("Outer", root);
            var inner = PlayScene.Make<MyScrollRect>("Inner", outer.gameObject);
            // SetMSR points the inner view at the outer one, so a horizontal drag on the inner
            // view moves the outer one as well.
            Engine.Set(inner.gameObject.AddComponent<SetMSR>(), "horizontalMSR", outer);
            var heard = inner.gameObject.AddComponent<DragRecorder>();
            var plain = PlayScene.Make<IScrollRect>("Plain", root);
            root.SetActive(true);
            // The trailing 2 yields two drag steps, heard as two "drag" messages between begin and
            // release.
            Engine.Drag(inner.gameObject, new Vector2(500, 500), new Vector2(450, 500), 2);
            Engine.Drag(plain.gameObject, new Vector2(500, 500), new Vector2(450, 500), 2);
            Engine.Frames(10);
            Assert.Equal("begin drag drag release", heard.heard);
            Assert.True(outer.horizontalNormalizedPosition > 0);
            Assert.Equal(outer.horizontalNormalizedPosition, inner.horizontalNormalizedPosition);
            // A plain IScrollRect given the same drag ends at the same position as the nested
            // pair.
            Assert.Equal(inner.horizontalNormalizedPosition, plain.horizontalNormalizedPosition);
            NoExceptions();
        }

        [Fact]
        public void EscapeGoesToTheLastEnabledPanel()
        {
            // ExitInAndroid stays disabled off Android, so Escape here reaches only the
            // EscapeEvent stack.
            PlayScene.Make<EscapeEventStack>("Escape", root);
            var exit = PlayScene.Make<ExitInAndroid>("Exit", root);
            string heard = "";
            var first = PlayScene.Make<EscapeEvent>("First", root);
            Engine.Get<UnityEvent>(first, "onEsc").AddListener(() => heard += "first ");
            var second = PlayScene.MakeButton("Second", root, () => heard += "button ").gameObject.AddComponent<EscapeEvent>();
            Engine.Get<UnityEvent>(second, "onEsc").AddListener(() => heard += "second ");
            Engine.Set(second, "disableSelfOnEsc", true);
            root.SetActive(true);
            Assert.False(exit.enabled);

            // Only the last enabled EscapeEvent answers. It runs its onEsc, then clicks the button
            // it sits on, and disableSelfOnEsc hides it, so the next Escape falls to "first". The
            // app is never asked to quit.
            Engine.PressKey(KeyCode.Escape);
            Engine.Frame();
            Assert.Equal("second button ", heard);
            Assert.False(second.gameObject.activeSelf);
            Engine.PressKey(KeyCode.Escape);
            Engine.Frame();
            Assert.Equal("second button first ", heard);
            Assert.False(Engine.QuitRequested);

            // Engine.SceneLoader is a static hook. It is set to create a marker object named after
            // the scene index and cleared afterwards so later tests load normally.
            Engine.SceneLoader = index => new GameObject("Scene " + index);
            root.GetComponentInChildren<EscapeEventStack>().LoadScene(2);
            Assert.Equal(2, Engine.LoadedScene);
            Assert.Contains(GameObject.FindObjectsOfType<Transform>(), t => t.name == "Scene 2");
            Engine.SceneLoader = null;
            NoExceptions();
        }

        [Fact]
        public void BackKeyTwiceWithinASecondQuitsOnAndroid()
        {
            // With this variable set to Android, ExitInAndroid is enabled on activation. The
            // finally block clears it so other tests see another platform.
            System.Environment.SetEnvironmentVariable("UNITY_PLATFORM", "Android");
            try
            {
                var exit = PlayScene.Make<ExitInAndroid>("Exit", root);
                root.SetActive(true);
                Assert.True(exit.enabled);
                Engine.PressKey(KeyCode.Escape);
                // A gap of 61 frames is too long, so the second press only starts the wait again.
                // The third press, 31 frames after it, quits.
                Engine.Frames(61);
                Engine.PressKey(KeyCode.Escape);
                Engine.Frame();
                Assert.False(Engine.QuitRequested);
                Engine.Frames(30);
                Engine.PressKey(KeyCode.Escape);
                Engine.Frame();
                Assert.True(Engine.QuitRequested);
            }
            finally { System.Environment.SetEnvironmentVariable("UNITY_PLATFORM", null); }
        }

        [Fact]
        public void MenuLoadsASceneOnceAndMessagesShowItsProgress()
        {
            // Registered at the SingletonPrefabs path, this prefab is what MessageManager creates
            // on first use; its inactive box is copied for each message.
            var prefab = Engine.Prefab("MessageManager");
            var manager = prefab.AddComponent<MessageManager>();
            var box = new GameObject("Box");
            box.transform.SetParent(prefab.transform);
            box.SetActive(false);
            var boxScript = box.AddComponent<MessageBox>();
            Engine.Set(boxScript, "boxImage", PlayScene.Make<Image>("Back", box));
            Engine.Set(boxScript, "msgText", PlayScene.Make<Text>("Text", box));
            Engine.Set(manager, "boxPrefab", boxScript);
            Resources.Add("SingletonPrefabs/MessageManager", prefab);
            var menu = new GameObject("Menu");
            menu.transform.SetParent(root.transform);
            var order = menu.AddComponent<MenuOrder>();
            menu.AddComponent<Button>();
            Engine.Set(order, "effectObj", PlayScene.Make<Image>("Effect", root, false).gameObject);
            root.SetActive(true);

            // A 2-second message starts fading before 100 frames have passed. After 30 more frames
            // its box is destroyed and the manager goes inactive.
            MessageManager.ShowMessage("Hello", 2f);
            var shown = GameObject.FindObjectsOfType<MessageBox>().Single();
            Assert.Equal("Hello", shown.GetComponentInChildren<Text>().text);
            Engine.Frames(100);
            Assert.True(shown.GetComponentInChildren<Text>().color.a < 1f);
            Engine.Frames(30);
            Assert.True(shown == null);
            Assert.False(MessageManager.Instance.gameObject.activeSelf);

            Assert.Same(order, MenuOrder.Instance);
            MenuOrder loaded = null;
            Engine.SceneLoader = index => loaded = new GameObject("Scene " + index).AddComponent<MenuOrder>();
            // LoadScene makes the menu's button non-interactable and shows the effect at once. The
            // load itself happens on the next frame, which destroys this menu and hands Instance
            // to the new scene's MenuOrder.
            order.LoadScene(1);
            Assert.False(menu.GetComponent<Button>().interactable);
            Assert.True(Engine.Get<GameObject>(order, "effectObj").activeSelf);
            Engine.Frame();
            Assert.Equal(1, Engine.LoadedScene);
            Assert.True(menu == null);
            // The loaded scene's menu takes the place of the destroyed one.
            Assert.Same(loaded, MenuOrder.Instance);
            Engine.SceneLoader = null;

            var load = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(3);
            // The manager stays active through the frame in which loading finishes and turns off
            // one frame later. Meanwhile a progress of 0.9 is logged.
            MessageManager.ShowProgress(load);
            Assert.True(MessageManager.Instance.gameObject.activeSelf);
            Engine.Frame();
            Assert.True(load.isDone);
            Assert.Equal(3, Engine.LoadedScene);
            Assert.True(MessageManager.Instance.gameObject.activeSelf);
            Engine.Frame();
            Assert.False(MessageManager.Instance.gameObject.activeSelf);
            Assert.Contains(Engine.Log, l => l.Value == "0.9");
            NoExceptions();
        }

        [Fact]
        public void UnpaidPaymentFiresNoSuccess()
        {
            var pay = PlayScene.Make<PaymentButton>("Pay", root);
            var button = pay.gameObject.AddComponent<Button>();
            Engine.Set(pay, "button", button);
            int paid = 0;
            Engine.Get<UnityEvent>(pay, "onPaySuccessAction").AddListener(() => paid++);
            root.SetActive(true);
            // Without payment a click fires no success listener. PayManager.Instance is shared, so
            // the paid flag is reset in finally.
            Engine.Click(button.gameObject);
            Engine.Frame();
            Assert.Equal(0, paid);
            try
            {
                PayManager.Instance.SetPaidForTest(true);
                Engine.Click(button.gameObject);
                Engine.Frame();
                Assert.Equal(1, paid);
            }
            finally { PayManager.Instance.SetPaidForTest(false); }
        }
    }
}
