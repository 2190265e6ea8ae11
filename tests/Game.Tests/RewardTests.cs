/*
 * Builds the daily sign-in and the ad button, each in its own inactive root so that every private
 * field is wired before activation, and then runs one frame. Sign-in state comes from a saved
 * SignData file and PlayerPrefs and is checked across Restarts; the rewards land in the
 * TipsCardController that SignIn last created. The ad-button test counts onTimeEnd calls and reads
 * the cooldown text and the button's interactable flag.
 */
using System.Diagnostics;
using System.Linq;
using Albevo;
using Albevo.AI;
using Play;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The daily sign-in and the ad button with its cooldown.</summary>
    public class RewardTests : TestBase
    {
        /// <summary>
        /// SignIn replaces this on every call, so card counts always come from the most recent
        /// scene.
        /// </summary>
        static TipsCardController cards;

        static SignInEachDay SignIn()
        {
            var root = new GameObject("Root");
            root.SetActive(false);
            // The card controller shares the root so that it wakes together with the sign-in
            // component.
            cards = PlayScene.Make<TipsCardController>("Cards", root);
            Engine.Set(cards, "tipsCardText", PlayScene.Make<Text>("Count", root));
            Engine.Set(cards, "useTipsCardButton", PlayScene.Make<Button>("Use", root));
            var sign = PlayScene.Make<SignInEachDay>("SignIn", root);
            var row = PlayScene.Make<Image>("Row", sign.gameObject).transform;
            Engine.Set(sign, "imgGots", new[] { "Got1", "Got2", "Got3" }.Select(Engine.Prefab).ToArray());
            Engine.Set(sign, "imgTodayUnknown", Engine.Prefab("Today"));
            Engine.Set(sign, "imgFutureUnknown", Engine.Prefab("Future"));
            Engine.Set(sign, "imgEnd", Engine.Prefab("End"));
            Engine.Set(sign, "firstPos", row);
            Engine.Set(sign, "buttonOpen", PlayScene.MakeButton("Open", sign.gameObject));
            Engine.Set(sign, "buttonAfterOpen", PlayScene.Make<Button>("Opened", sign.gameObject, false));
            Engine.Set(sign, "stepGotText", PlayScene.Make<Text>("Got", sign.gameObject));
            root.SetActive(true);
            Engine.Frame();
            // On a launch where no sign-in is due, the component destroys itself, and the returned
            // reference then compares equal to null.
            return sign;
        }

        static string Row(SignInEachDay sign)
        {
            // Lists the children of the sign-in's first child, the row, in order, with Unity's
            // "(Clone)" suffix removed.
            return string.Join(" ", sign.transform.GetChild(0).Cast<Transform>().Where(t => t.gameObject).Select(t => t.name.Replace("(Clone)", "")));
        }

        [Fact]
        public void SignInOffersTodaysCardsFromTheSecondLaunch()
        {
            // On the first launch there is no sign-in offer, so the component is already gone.
            Assert.True(SignIn() == null);
            Restart();
            var sign = SignIn();
            // On the second launch the row holds seven slots: today's, five future days and an end
            // marker.
            Assert.Equal("Today Future Future Future Future Future End", Row(sign));
            // Opening the card on day one of the first cycle gives 2 cards, shows "x 2" and turns
            // the last slot into Got2.
            sign.OpenCard();
            Engine.Frame();
            Assert.Equal(2, cards.TipsCardNum);
            Assert.Equal("x 2", Engine.Get<Text>(sign, "stepGotText").text);
            Assert.True(Engine.Get<Button>(sign, "buttonAfterOpen").gameObject.activeSelf);
            Assert.StartsWith("Got2", Row(sign).Split(' ').Last());
            // A further launch on the same day finds today already signed, so nothing is offered.
            Restart();
            Assert.True(SignIn() == null);
            NoExceptions();
        }

        [Fact]
        public void SeventhDayGivesThreeAndTheCycleStartsAgain()
        {
            // This clears the first-launch flag and saves six signed days that end yesterday, with
            // rewards 2,2,1,1,1,1, so today is day seven.
            PlayerPrefs.SetInt("SignIn_IsFirstPlayGame", 0);
            int today = TimeShower.GetDay();
            DataSaver.EncryptSave(new SignInEachDay.SignData { isFirstSignIn = true, firstDay = today - 6, lastDay = today - 1, daysSigned = 6, stepsGot = new[] { 2, 2, 1, 1, 1, 1, 0 } }, SignInEachDay.SavePath);
            var sign = SignIn();
            Assert.Equal("Got2 Got2 Got1 Got1 Got1 Got1 Today", Row(sign));
            sign.OpenCard();
            Assert.Equal(3, cards.TipsCardNum);

            var data = DataSaver.DecryptLoad<SignInEachDay.SignData>(SignInEachDay.SavePath);
            Assert.Equal(7, data.daysSigned);
            // Moving lastDay back to yesterday makes the next launch a new day. After 7 signed
            // days the cycle starts again at a reward of 1, so the count goes from 3 to 4.
            data.lastDay = today - 1;
            DataSaver.EncryptSave(data, SignInEachDay.SavePath);
            Restart();
            sign = SignIn();
            Assert.Equal("Today Future Future Future Future Future End", Row(sign));
            sign.OpenCard();
            Assert.Equal(4, cards.TipsCardNum);
            NoExceptions();
        }

        [Fact]
        public void DayRewardIsTwoOnTheFirstTwoDaysAndThreeOnTheSeventh()
        {
            var data = new SignInEachDay.SignData { isFirstSignIn = true, stepsGot = new int[7] };
            // Counting signed days from 0 to 6 in the first cycle, the rewards are 2,2,1,1,1,1,3.
            // Once the first cycle is over, day 0 gives 1.
            Assert.Equal(new[] { 2, 2, 1, 1, 1, 1, 3 }, Enumerable.Range(0, 7).Select(d => { data.daysSigned = d; return data.GetNextDayStep(); }));
            data.isFirstSignIn = false;
            data.daysSigned = 0;
            Assert.Equal(1, data.GetNextDayStep());
        }

        static AdButton AdButtonScene(UnityAction onEnd)
        {
            var root = new GameObject("Root");
            root.SetActive(false);
            // The root holds an EventSystem for the button clicks.
            PlayScene.Make<UnityEngine.EventSystems.EventSystem>("EventSystem", root);
            var ad = PlayScene.Make<AdButton>("Ad", root);
            Engine.Set(ad, "showAdButton", PlayScene.MakeButton("ShowAd", ad.gameObject));
            Engine.Set(ad, "timeShowText", PlayScene.Make<Text>("Time", ad.gameObject));
            // A reset time of 2 gives a cooldown that the text shows as 00:02 and then 00:01.
            Engine.Set(ad, "adResetTime", 2);
            Engine.Get<UnityEvent>(ad, "onTimeEnd").AddListener(onEnd);
            root.SetActive(true);
            Engine.Frame();
            return ad;
        }

        [Fact]
        public void AdButtonLocksAfterTheMaximumUntilTheTimeRunsOut()
        {
            int ends = 0;
            var ad = AdButtonScene(() => ends++);
            var button = Engine.Get<Button>(ad, "showAdButton");
            var time = Engine.Get<Text>(ad, "timeShowText");
            // With no cooldown running at start-up, onTimeEnd has already fired once.
            Assert.Equal(1, ends);
            Assert.False(time.gameObject.activeSelf);
            // Two views keep the button usable and store 2 under the PlayerPrefs key
            // AdButton_AdSawCount0.
            for (int i = 0; i < 2; i++) { Engine.Click(button.gameObject); Engine.Frame(); }
            Assert.True(button.interactable);
            Assert.Equal(2, PlayerPrefs.GetInt("AdButton_AdSawCount0"));

            // After a Restart, one more view locks the button and shows the countdown.
            Restart();
            ad = AdButtonScene(() => ends++);
            button = Engine.Get<Button>(ad, "showAdButton");
            time = Engine.Get<Text>(ad, "timeShowText");
            Engine.Click(button.gameObject);
            Engine.Frame();
            Assert.False(button.interactable);
            Assert.True(time.gameObject.activeSelf);
            Assert.Matches("^00:0[12]$", time.text);

            // The lock is still in place on the next launch. Frames run every 20 ms for up to 6
            // seconds until it lifts, and onTimeEnd fires exactly once when it does.
            Restart();
            ends = 0;
            ad = AdButtonScene(() => ends++);
            button = Engine.Get<Button>(ad, "showAdButton");
            Assert.False(button.interactable);
            var clock = Stopwatch.StartNew();
            while (!button.interactable && clock.ElapsedMilliseconds < 6000) { Engine.Frame(); System.Threading.Thread.Sleep(20); }
            Assert.True(button.interactable);
            Assert.Equal(1, ends);
            NoExceptions();
        }
    }
}
