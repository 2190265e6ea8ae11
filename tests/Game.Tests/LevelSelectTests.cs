/*
 * Drives the level-select scene built by PlayScene through named clicks. Private fields are read
 * through Engine.Get to see whether Start or the unlock screen is showing, and GameProgress is
 * asked which level ids are playable. Ids follow the labels: "2-2" is 2002. The last test
 * assembles a chapter scroll by hand under an inactive root, sets its private fields, activates it
 * and steps frames so the scroll settles before reading numerals, locks and step texts.
 */
using Albevo;
using Memo;
using Play;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class LevelSelectTests : TestBase
    {
        [Fact]
        public void FlowerShowsStartOrTheUnlockMenu()
        {
            var scene = PlayScene.Build();
            var start = GameObject.FindObjectOfType<ScondSelectScene>();
            // "1-2" counts as locked here, so choosing it opens the unlock screen and hides Start.
            scene.Click("1-2");
            Assert.True(scene.UnlockScreen.activeSelf);
            Assert.False(Engine.Get<GameObject>(start, "startButtonObj").activeSelf);
            scene.Click("Close");
            // After Close, an open level shows Start again and puts that level's sprite, named
            // after its label, on the button.
            scene.Click("1-1");
            Assert.True(Engine.Get<GameObject>(start, "startButtonObj").activeSelf);
            Assert.Equal("1-1", Engine.Get<Image>(start, "startButtonImage").sprite.name);
            // A locked level chosen after it leaves Start shown; Start then keeps the select screen.
            scene.Click("1-3");
            scene.Click("Close");
            // Click reports true, yet the select screen stays up and the game screen never opens.
            Assert.True(scene.Click("Start"));
            Assert.True(scene.SelectScreen.activeSelf);
            Assert.False(scene.GameScreen.activeSelf);
            NoExceptions();
        }

        [Fact]
        public void UnlockMenuOpensChapterLevelOrAll()
        {
            var scene = PlayScene.Build();
            // Unlocking by ad opens only the chosen level: 1003 becomes playable while 1002,
            // before it, stays locked.
            scene.Click("1-3");
            scene.Click("UnlockByAd");
            Assert.False(scene.UnlockScreen.activeSelf);
            Assert.True(GameProgress.CheckCanPlay(1003));
            Assert.False(GameProgress.CheckCanPlay(1002));

            // NextChapter from a locked level in chapter 2 moves SceneIndex straight to 2002 and
            // makes it playable.
            scene.Click("2-2");
            scene.Click("NextChapter");
            Assert.Equal(2002, GameProgress.SceneIndex);
            Assert.True(GameProgress.CheckCanPlay(2002));

            // 2-1 lies below the saved progress of 2002, so it opens without the unlock screen.
            scene.Click("2-1");
            Assert.False(scene.UnlockScreen.activeSelf);
            // Saving a lower level leaves SceneIndex at 2002, so progress never moves back.
            GameProgress.Instance.SaveProgress(1001);
            Assert.Equal(2002, GameProgress.SceneIndex);
            NoExceptions();
        }

        [Fact]
        public void UnlockAllOpensEveryLevel()
        {
            var scene = PlayScene.Build();
            scene.Click("2-2");
            // One UnlockAll makes levels playable in both chapters, 2002 and 1003 alike.
            scene.Click("UnlockAll");
            Assert.False(scene.UnlockScreen.activeSelf);
            Assert.True(GameProgress.CheckCanPlay(2002));
            Assert.True(GameProgress.CheckCanPlay(1003));
            NoExceptions();
        }

        /// <summary>The chapter scroll with the level's lock, name and steps beside it.</summary>
        [Fact]
        public void ChapterScrollShowsTheLevelItsLocksAndSteps()
        {
            // The root stays inactive until every private field is set, so no component on it
            // wakes with an empty field.
            var root = new GameObject("Root");
            root.SetActive(false);
            PlayScene.Make<GameDataManager>("Data", root);
            PlayScene.Make<GameProgress>("Progress", root);
            PlayScene.Make<ScenesData>("Scenes", root);
            // Registered at this Resources path, the BigScene prefab carries the Text child where
            // each chapter's numeral is written, such as "II" on the second content child.
            var number = Engine.Prefab("BigScene");
            new GameObject("Label").transform.SetParent(number.transform);
            number.transform.GetChild(0).gameObject.AddComponent<Text>();
            Resources.Add("Prefabs/ScenesNumber/BigScene", number);

            var scroll = PlayScene.Make<ScrollScript>("Scroll", root);
            var content = PlayScene.Make<Image>("Content", scroll.gameObject).GetComponent<RectTransform>();
            // Content 1000 wide in a 500-wide mask. With headDiv and endDiv at 0.1, the chapters
            // rest at bar values 0.1 and 0.9.
            content.sizeDelta = new Vector2(1000, 100);
            var mask = PlayScene.Make<Image>("Mask", scroll.gameObject).GetComponent<RectTransform>();
            mask.sizeDelta = new Vector2(500, 100);
            var bar = PlayScene.Make<Scrollbar>("Bar", scroll.gameObject);
            Engine.Set(scroll, "content", content);
            Engine.Set(scroll, "maskTran", mask);
            Engine.Set(scroll, "scrollBar", bar);
            Engine.Set(scroll, "headDiv", 0.1f);
            Engine.Set(scroll, "endDiv", 0.1f);
            var select = scroll.gameObject.AddComponent<SelectScene>();
            Engine.Set(select, "bigScroll", scroll);
            Engine.Set(select, "buttonImg", PlayScene.Make<Image>("Preview", root));

            var info = new GameObject("Info");
            info.transform.SetParent(root.transform);
            info.SetActive(false);
            var name = PlayScene.Make<Text>("Name", info);
            name.gameObject.AddComponent<SceneIndexString>();
            var steps = info.AddComponent<ShowTargetStepItem>();
            Engine.Set(steps, "selfBestStepText", PlayScene.Make<Text>("Best", info));
            Engine.Set(steps, "minStepText", PlayScene.Make<Text>("Min", info));
            Engine.Set(steps, "selfStepIntro", PlayScene.Make<Text>("Intro", info).gameObject);
            var locks = info.AddComponent<LockBigSelNum>();
            foreach (var field in new[] { "lock2_true", "lock2_false", "lock3_true", "lock3_false" })
                Engine.Set(locks, field, PlayScene.Make<Text>(field, info).gameObject);
            Engine.Set(locks, "secondProgress", 1003);
            root.SetActive(true);
            // Activation with 120 frames lets the scroll settle first at chapter 1.
            Engine.Frames(120);

            Assert.Equal(1, scroll.CurIndex);
            Assert.Equal("II", content.GetChild(1).GetComponentInChildren<Text>().text);
            // A release between the chapters snaps to the nearer one: 0.6 is nearer 0.9 than 0.1.
            bar.value = 0.6f;
            scroll.SendMessage("OnRelease");
            Engine.Frames(120);
            // The settled chapter updates CurIndex and the static ScenesData.curBigIndex together.
            // The preview shows the "Lock" sprite because chapter 2 is not yet reached.
            Assert.Equal(0.9f, bar.value);
            Assert.Equal(2, scroll.CurIndex);
            Assert.Equal(2, ScenesData.curBigIndex);
            Assert.Equal("Lock", Engine.Get<Image>(select, "buttonImg").sprite.name);

            // Level 2001 gets 5 steps, so its best step reads "5" beside the minimum of "2".
            GameDataManager.SetSceneStep(2001, 5, 1);
            info.SetActive(true);
            // The name is built from curBigIndex and the level, "II-1", only when the info panel
            // is enabled.
            Assert.Equal("II-1", name.text);
            Assert.Equal("2", Engine.Get<Text>(steps, "minStepText").text);
            Assert.Equal("5", Engine.Get<Text>(steps, "selfBestStepText").text);
            Assert.True(Engine.Get<GameObject>(locks, "lock2_false").activeSelf);
            // Lock texts are chosen when the panel is enabled, so it is switched off and on again
            // before lock2_true appears for the reached 1003.
            GameProgress.Instance.SaveProgress(1003);
            info.SetActive(false);
            info.SetActive(true);
            Assert.True(Engine.Get<GameObject>(locks, "lock2_true").activeSelf);
            NoExceptions();
        }
    }
}
