/*
 * Checks GameDataManager's saved level records: best steps and stars per scene index survive a
 * Restart, a worse step count does not replace a better one, maxLevel keeps the furthest level,
 * and a save written under another UNITY_DEVICE_ID reads back empty.
 */
using System;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SaveDataTests : TestBase
    {
        /// <summary>
        /// The manager is added again after each Restart, before Data is read.
        /// </summary>
        static GameDataManager Start() { return Add<GameDataManager>("GameDataManager"); }

        [Fact]
        public void BestStepSurvivesARestart()
        {
            Start();
            GameDataManager.SetSceneStep(1002, 7, 1);
            Restart();
            Start();
            Assert.Equal(7, GameDataManager.Data.GetLevelStep(1002));
            Assert.Equal(1, GameDataManager.Data.GetLevelStar(1002));

            // Nine steps is worse than the best of 7, so 7 stays; 5 steps with 3 stars then
            // replaces both values.
            GameDataManager.SetSceneStep(1002, 9, 1);
            Assert.Equal(7, GameDataManager.Data.GetLevelStep(1002));
            GameDataManager.SetSceneStep(1002, 5, 3);
            Restart();
            Start();
            Assert.Equal(5, GameDataManager.Data.GetLevelStep(1002));
            Assert.Equal(3, GameDataManager.Data.GetLevelStar(1002));
            // Replaying an earlier level keeps the furthest level reached.
            GameDataManager.SetSceneStep(1001, 4, 1);
            Assert.Equal(1002, GameDataManager.Data.maxLevel);
        }

        [Fact]
        public void SaveOfAnotherDeviceIsIgnored()
        {
            // The save is written under a different device id, and the id is then set back before
            // reloading.
            Environment.SetEnvironmentVariable("UNITY_DEVICE_ID", "another-device-0000000000000000000000");
            Start();
            GameDataManager.SetSceneStep(1001, 4, 3);
            Environment.SetEnvironmentVariable("UNITY_DEVICE_ID", DeviceId);
            Restart();
            Start();
            // That save is ignored, so level 1001 has no best step and reads as 0.
            Assert.Equal(0, GameDataManager.Data.GetLevelStep(1001));
            NoExceptions();
        }
    }
}
