/*
 * Tests the level rules. Level order follows the Scenes data, crossing chapters and wrapping at
 * both ends. Only file names of the form number-number with a level above 0 count as levels. A
 * level can be played when it comes next after saved progress or has been unlocked. Stars come
 * from step thresholds, and colours cycle and parse by name. A level index is chapter times 1000
 * plus level, so file 3-3 becomes 3003 and is shown as III-3.
 */
using System;
using System.IO;
using System.Linq;
using Albevo;
using Albevo.Data;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class LevelRulesTests : TestBase
    {
        static void Levels() { Add<ScenesData>("Scenes"); }

        [Fact]
        public void LevelOrderCrossesChaptersAndWraps()
        {
            Levels();
            // 1003 is the last level of chapter 1, so the next one is 2001. After the last level,
            // 2002, play wraps to 1001, and 0 also gives 1001; the previous level of 1001 wraps
            // back to 2002.
            Assert.Equal(1002, ScenesData.GetNextScene(1001));
            Assert.Equal(2001, ScenesData.GetNextScene(1003));
            Assert.Equal(1001, ScenesData.GetNextScene(2002));
            Assert.Equal(1001, ScenesData.GetNextScene(0));
            Assert.Equal(1003, ScenesData.GetPreScene(2001));
            Assert.Equal(2002, ScenesData.GetPreScene(1001));
        }

        [Fact]
        public void OnlyBigDashSmallFileNamesAreLevels()
        {
            string dir = Path.Combine(DataPath, "Resources");
            Directory.CreateDirectory(Path.Combine(dir, "Scenes"));
            // Levels 1-0 and 3-0 and the names readme, x-1 and 4 are not levels; the file contents
            // are only filler.
            foreach (var name in new[] { "1-0", "1-1", "3-0", "3-1", "3-3", "readme", "x-1", "4" })
                File.WriteAllText(Path.Combine(dir, "Scenes", name + ".txt"), "7-4-");
            // Resource loading is pointed at the temp folder and reset in finally, so later tests
            // read the normal resources.
            Environment.SetEnvironmentVariable("UNITY_RESOURCES_PATH", dir);
            try
            {
                Levels();
                // 3-2 is missing: its slot is passed over.
                Assert.Equal(new[] { 1001, 3001, 3003 }, ScenesData.GetAllSceneIndex());
                Assert.Equal(new[] { "I-1", "III-1", "III-3" }, ScenesData.GetAllSceneRomanName());
            }
            finally { Environment.SetEnvironmentVariable("UNITY_RESOURCES_PATH", null); }
        }

        [Fact]
        public void OnlyTheNextLevelOrAnUnlockedOneCanBePlayed()
        {
            Levels();
            Add<GameProgress>("Progress");
            // With no progress only 1001 is open. Saving 1001 opens 1002 but not 2001, and
            // unlocking opens 2001 while leaving 1003 closed.
            Assert.True(GameProgress.CheckCanPlay(1001));
            Assert.False(GameProgress.CheckCanPlay(1002));
            GameProgress.Instance.SaveProgress(1001);
            Assert.True(GameProgress.CheckCanPlay(1002));
            Assert.False(GameProgress.CheckCanPlay(2001));
            GameProgress.UnlockTheScene(2001);
            Assert.True(GameProgress.CheckCanPlay(2001));
            Assert.False(GameProgress.CheckCanPlay(1003));
            // From the last level the next one wraps to the first, so every level is open.
            GameProgress.Instance.SaveProgress(2002);
            Assert.True(GameProgress.CheckCanPlay(1003));
        }

        [Fact]
        public void StarsComeFromTheFirstThresholdReached()
        {
            // The fields after the first two, 2, 3, 4 and 11, are thresholds: steps 1 and 2 give
            // index 0, 3 gives 1, 11 gives 3, and 12, past the last threshold, gives 4.
            var step = new SceneStep("2-1-2-3-4-11".Split('-'));
            Assert.Equal(0, step.GetIndex(1));
            Assert.Equal(0, step.GetIndex(2));
            Assert.Equal(1, step.GetIndex(3));
            Assert.Equal(3, step.GetIndex(11));
            Assert.Equal(4, step.GetIndex(12));
            // DecideStar maps index 0 to 3 stars, 1 to 2, 2 to 4 to 1, and 5 or -1 to 0.
            Assert.Equal(new[] { 3, 2, 1, 1, 1, 0, 0 }, new[] { 0, 1, 2, 3, 4, 5, -1 }.Select(FinishScene.DecideStar));
            Levels();
            Assert.Equal(2, ScenesData.CheckSceneStar(2001, 3));
            Assert.Equal(2, ScenesData.GetMinStep(2, 1));
        }

        [Fact]
        public void ColoursCycleWithinTheListAndParseByName()
        {
            Assert.Equal(ColorList.ColorStyle.SPECIAL, ColorList.nextColor(ColorList.ColorStyle.NORMAL));
            Assert.Equal(ColorList.ColorStyle.NORMAL, ColorList.nextColor(ColorList.ColorStyle.GREEN));
            // The count limits the cycle to the first n colours: with 2, SPECIAL goes back to
            // NORMAL; with 3 it goes on to GREEN; with 1, NORMAL stays.
            Assert.Equal(ColorList.ColorStyle.NORMAL, ColorList.nextColor(ColorList.ColorStyle.SPECIAL, 2));
            Assert.Equal(ColorList.ColorStyle.GREEN, ColorList.nextColor(ColorList.ColorStyle.SPECIAL, 3));
            Assert.Equal(ColorList.ColorStyle.NORMAL, ColorList.nextColor(ColorList.ColorStyle.NORMAL, 1));
            Assert.Equal(ColorList.ColorStyle.GREEN, ColorList.StringToColor("GREEN"));
            // Parsing is case-sensitive, and a name or letter that matches no colour falls back to
            // NORMAL.
            Assert.Equal(ColorList.ColorStyle.NORMAL, ColorList.StringToColor("green"));
            Assert.Equal(ColorList.ColorStyle.SPECIAL, ColorList.CharToColor('S'));
            Assert.Equal(ColorList.ColorStyle.NORMAL, ColorList.CharToColor('L'));
        }
    }
}
