/*
 * Drives the hint (AI) button and the tip-card economy through a built PlayScene. The first hint
 * shows an intro. Later hints need a card spent from the card menu, and a level finished by hints
 * gets the LevelNull star with step 0 saved. The card count is saved to TCC.ev without its plain
 * field name, is clamped between 0 and 1000, and grows with newly earned stars and after a win,
 * where a second card is offered for an ad. Last, the AI button's flashing is checked against idle
 * frames, touches and whether any cards are held.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Albevo;
using Albevo.AI;
using Play;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The AI hint and the tip cards, through the scene as the example builds it.</summary>
    public class AiTests : TestBase
    {
        [Fact]
        public void HintNeedsACardAndItsLevelSavesNoStar()
        {
            var scene = StartLevel("1-1");
            // The first AI click only shows the intro; after OK, the next click opens the card
            // menu, and using a card takes the count from 3 to 2.
            scene.Click("AI");
            Assert.True(scene.AiIntro.activeSelf);
            scene.Click("OK");
            scene.Click("AI");
            Assert.True(scene.CardMenu.activeSelf);
            scene.Click("UseCard");
            Assert.Equal("2", scene.Cards.text);
            // At step 0 the stored solution of 1-1 is played: (2,2) to the left.
            scene.Click("AI");
            Assert.True(scene.FinishScreen.activeSelf);
            Assert.Equal("LevelNull", scene.Star.sprite.name);
            // The hint-solved win saves no step count for level 1001, but SceneIndex still moves
            // to 1001.
            Assert.Equal(0, GameDataManager.Data.GetLevelStep(1001));
            Assert.Equal(1001, GameProgress.SceneIndex);

            scene.Click("Next");
            scene.Click("AI");
            // The card spent on 1-1 does not carry over: the next level asks for a card again.
            Assert.True(scene.CardMenu.activeSelf);

            Restart();
            PlayScene.Build();
            Assert.True(GameDataManager.Data.firstUseAi);
            NoExceptions();
        }

        [Fact]
        public void AfterOwnMovesTheHintIsComputed()
        {
            var scene = StartLevel("1-2", 1001);
            // With firstUseAi set, the first AI click below goes straight to the card menu instead
            // of the intro.
            GameDataManager.data.firstUseAi = true;
            scene.Click("Opposite");
            // An own Opposite turn at (3,3) leaves the stored path, so the following hints have to
            // be computed.
            scene.Tap(3, 3);
            scene.Click("AI");
            scene.Click("UseCard");
            // Up to six hint clicks are made, stopping as soon as the finish screen shows.
            for (int i = 0; i < 6 && !scene.FinishScreen.activeSelf; i++) scene.Click("AI");
            Assert.True(scene.FinishScreen.activeSelf);
            Assert.Equal("LevelNull", scene.Star.sprite.name);
            NoExceptions();
        }

        [Fact]
        public void CardsAreSavedEncryptedAndClamped()
        {
            var scene = PlayScene.Build();
            // A new save starts with 3 cards; after one is used and the game restarts, 2 are read
            // back.
            Assert.Equal(3, scene.TipsCards.TipsCardNum);
            scene.TipsCards.UseTipsCard();
            Restart();
            scene = PlayScene.Build();
            Assert.Equal("2", scene.Cards.text);
            // The saved card file must not show the field name in plain text.
            Assert.DoesNotContain("tipsCardNum", File.ReadAllText(Path.Combine(DataPath, "Data", "TCC.ev")));

            // Adding -10 clamps the count at 0 and disables the use button. Using a card at 0
            // leaves it at 0, and adding 5000 stops at 1000.
            scene.TipsCards.AddTipsCard(-10);
            Assert.Equal(0, scene.TipsCards.TipsCardNum);
            Assert.False(Engine.Get<Button>(scene.TipsCards, "useTipsCardButton").enabled);
            scene.TipsCards.UseTipsCard();
            Assert.Equal(0, scene.TipsCards.TipsCardNum);
            scene.TipsCards.AddTipsCard(5000);
            Assert.Equal(1000, scene.TipsCards.TipsCardNum);
        }

        [Fact]
        public void WholeMultiplesOfNewStarsBecomeCards()
        {
            var scene = PlayScene.Build();
            GameDataManager.SetSceneStep(1001, 1, 3);
            GameDataManager.SetSceneStep(1002, 2, 3);
            GameDataManager.SetSceneStep(1003, 9, 1);
            scene.TipsCards.AchievementToTipsCard();
            // The first pass over the stars adds 2 cards (3 to 5). A second pass with no new stars
            // adds none, and a further level's stars add one more.
            Assert.Equal(5, scene.TipsCards.TipsCardNum);
            scene.TipsCards.AchievementToTipsCard();
            Assert.Equal(5, scene.TipsCards.TipsCardNum);
            GameDataManager.SetSceneStep(2001, 2, 2);
            scene.TipsCards.AchievementToTipsCard();
            Assert.Equal(6, scene.TipsCards.TipsCardNum);
        }

        [Fact]
        public void WonCardOffersASecondForAnAdAndStarsFlyToTheButton()
        {
            var scene = StartLevel("1-1");
            // One tap at (2,2) solves 1-1: the win adds a card (3 to 4), lights all three stars
            // and opens the double-card offer.
            scene.Tap(2, 2);
            Assert.True(scene.DoubleCards.activeSelf);
            Assert.Equal(4, scene.TipsCards.TipsCardNum);
            var stars = Engine.Get<List<Image>>(scene.Achievements, "achImages");
            Assert.Equal(3, stars.Count);
            Assert.All(stars, s => Assert.Equal("StarOn", s.sprite.name));

            scene.Click("WatchAd");
            Assert.False(scene.DoubleCards.activeSelf);
            // Watching the ad grants one more card, and the offer's text reads "+2".
            Assert.Equal(5, scene.TipsCards.TipsCardNum);
            Assert.Equal("+2", Engine.Get<Text>(scene.DoubleCards.GetComponent<DoubleTipCards>(), "plusOneText").text);
            // A star won while some icons have already flown away refills only the icons left.
            Assert.True(Engine.FramesUntil(() => stars[1] == null, 3000));
            GameDataManager.SetSceneStep(1002, 9, 1);
            scene.Achievements.FillSprite();
            // FramesUntil runs frames, up to 3000 here, until the condition holds. After the
            // refill, plusOneObj shows and the three icons return as StarOff.
            Assert.True(Engine.FramesUntil(() => Engine.Get<GameObject>(scene.Achievements, "plusOneObj").activeSelf, 3000));
            Assert.True(Engine.FramesUntil(() => stars.Count == 3 && stars.All(s => s != null && s.sprite.name == "StarOff"), 3000));
            NoExceptions();
        }

        [Fact]
        public void RefusingTheAdClosesTheOffer()
        {
            var scene = StartLevel("1-1");
            scene.Tap(2, 2);
            scene.Click("NoThanks");
            Assert.False(scene.DoubleCards.activeSelf);
            Assert.Equal(4, scene.TipsCards.TipsCardNum);
            // Refusing closes the offer without a card and logs the refusal with the level index
            // 1001.
            Assert.Contains(Engine.Log, l => l.Value == "TalkingData OnRefuseAd 1001");
        }

        [Fact]
        public void TipsMenuAnimationAddsACard()
        {
            var scene = PlayScene.Build();
            // The menu is built hidden, and its card and unknown images are set by field name,
            // because nothing else wires them here.
            var menu = PlayScene.Make<TipsGetMenu>("TipsGet", scene.Root, false);
            var card = PlayScene.Make<Image>("Card", menu.gameObject).gameObject;
            var unknown = PlayScene.Make<Image>("Unknown", menu.gameObject).gameObject;
            Engine.Set(menu, "tipCard", card);
            Engine.Set(menu, "unknownImage", unknown);
            menu.ShowMenu();
            Assert.False(card.activeSelf);
            Assert.True(unknown.activeSelf);
            // ShowMenu shows only the unknown image; ShowAnimation swaps it for the card and adds
            // one card (3 to 4).
            menu.ShowAnimation();
            Assert.True(card.activeSelf);
            Assert.False(unknown.activeSelf);
            Assert.Equal(4, scene.TipsCards.TipsCardNum);
        }

        [Fact]
        public void AiButtonFlashesWhenIdleWithCardsAndStopsOnATouch()
        {
            var scene = StartLevel("1-1");
            var button = GameObject.FindObjectOfType<AIButtonFlashController>().GetComponent<Image>();
            // After 29 seconds of frames at 60 per second the button is still opaque, and it fades
            // to alpha 0 within the next 120 frames.
            Engine.Frames(60 * 29);
            Assert.Equal(1f, button.canvasRenderer.GetAlpha());
            Assert.True(Engine.FramesUntil(() => button.canvasRenderer.GetAlpha() == 0f, 120));
            // A single touch restores full alpha on the next frame, and it stays at 1 for the next
            // 40 frames.
            Engine.TouchCount = 1;
            Engine.Frame();
            Assert.Equal(1f, button.canvasRenderer.GetAlpha());
            Engine.Frames(40);
            Assert.Equal(1f, button.canvasRenderer.GetAlpha());

            // With no cards left, even 32 seconds of idle frames leave the button opaque.
            scene.TipsCards.AddTipsCard(-10);
            Engine.Frames(60 * 32);
            Assert.Equal(1f, button.canvasRenderer.GetAlpha());
        }
    }
}
