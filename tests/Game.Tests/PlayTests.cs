/*
 * Plays whole levels through PlayScene, which clicks buttons by name and taps board cells by row
 * and column. The tests check the board, the step count, the stars and the saved progress.
 * Specials writes out a board as its special-ball cells, and Solve replays the stored shortest
 * solution, so a level can be finished without listing moves in the test. StartLevel and Restart
 * come from TestBase; after a Restart, values the game saved are read back, and the finish tests
 * rely on that.
 */
using System.Linq;
using Albevo;
using Play;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The play screen's jobs, through the scene as the example builds it.</summary>
    public class PlayTests : TestBase
    {
        static string Specials(Sixangles board)
        {
            // Walks k from 0 to 48 over the 7x7 board, with row k/7 and column k%7; for example
            // k=24 gives "3,3". Cells are listed in row order, and the result is empty when there
            // is no special ball.
            return string.Join(" ", Enumerable.Range(0, 49).Where(k => board[k / 7][k % 7].color == ColorList.ColorStyle.SPECIAL).Select(k => k / 7 + "," + k % 7));
        }

        /// <summary>Plays the stored shortest solution of the current level.</summary>
        static void Solve(PlayScene scene)
        {
            // Picks the MinSteps line that starts with "chapter-level-", for example "1-1-". First
            // throws if the current level has no line.
            string line = Resources.Load<TextAsset>("Steps/MinSteps").text.Split('\n')
                .First(l => l.StartsWith(ScenesData.curBigIndex + "-" + ScenesData.curSmallIndex + "-"));
            // Each move reads "(row,col,letter)" with single-digit coordinates. C selects Right, A
            // selects Left and any other letter selects Opposite, and every tap must be accepted.
            foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(line, @"\((\d),(\d),(\w)\)"))
            {
                scene.Click(m.Groups[3].Value == "C" ? "Right" : m.Groups[3].Value == "A" ? "Left" : "Opposite");
                Assert.True(scene.Tap(int.Parse(m.Groups[1].Value), int.Parse(m.Groups[2].Value)));
            }
        }

        [Fact]
        public void TapTurnsTheNeighboursByTheChosenStyle()
        {
            var scene = StartLevel("1-1");
            Assert.Equal("3,3", Specials(scene.Cur));
            // Level 1-1's lock file forbids the opposite turn.
            Assert.False(Object.FindObjectsOfType<ButtonImage>().Single(b => b.name == "Opposite").enabled);
            // Opposite is disabled, so clicking it leaves the style in effect at the start of the
            // level, LEFT.
            scene.Click("Opposite");
            Assert.Equal(Sixangles.RotateStyle.LEFT, ButtonListening.rotateStyle);

            scene.Click("Right");
            // A right turn at 2,2 carries the special ball from 3,3 to 3,2 and counts one step.
            scene.Tap(2, 2);
            Assert.Equal("3,2", Specials(scene.Cur));
            Assert.Equal("1", scene.Steps.text);
            // An edge ball only bounces and counts no step.
            scene.Tap(0, 0);
            Assert.Equal("3,2", Specials(scene.Cur));
            Assert.Equal("1", scene.Steps.text);
            NoExceptions();
        }

        [Fact]
        public void UndoTakesBackTheLastTurn()
        {
            var scene = StartLevel("1-1");
            scene.Click("Right");
            // Two right taps give two steps. The first undo goes back to one step and the second
            // back to the starting board.
            scene.Tap(3, 2);
            scene.Tap(2, 2);
            scene.Click("Undo");
            Assert.Equal(1, scene.Cur.StepsNum);
            scene.Click("Undo");
            Assert.Equal("3,3", Specials(scene.Cur));
            // A third undo, with nothing left to take back, keeps the starting board and zero
            // steps.
            scene.Click("Undo");
            Assert.Equal("3,3", Specials(scene.Cur));
            Assert.Equal(0, scene.Cur.StepsNum);
            NoExceptions();
        }

        [Fact]
        public void FinishGivesStarsAndSavesBestStepAndProgress()
        {
            var scene = StartLevel("1-1");
            scene.Click("Right");
            scene.Tap(2, 2);
            scene.Click("Left");
            scene.Tap(2, 2);
            scene.Tap(2, 2);
            Assert.True(scene.FinishScreen.activeSelf);
            // Steps.txt gives 1-1-1-1-2-8: three moves is one star, drawn by the Level3 image.
            Assert.Equal("Level3", scene.Star.sprite.name);

            // After a Restart, level 1001's best of 3 steps and 1 star are read back. Solving it
            // in the minimum then shows Level1 and saves 3 stars over the earlier 1.
            Restart();
            scene = StartLevel("1-1");
            Assert.Equal(3, GameDataManager.Data.GetLevelStep(1001));
            Assert.Equal(1, GameDataManager.Data.GetLevelStar(1001));
            Assert.Equal(1001, GameProgress.SceneIndex);
            Solve(scene);
            Assert.Equal("Level1", scene.Star.sprite.name);
            Assert.Equal(3, GameDataManager.Data.GetLevelStar(1001));
            NoExceptions();
        }

        [Fact]
        public void FinishScreenTakesTheClicksUntilBack()
        {
            var scene = StartLevel("1-1");
            Solve(scene);
            // The card offer lies over the finish screen, which lies over the play screen.
            Assert.True(scene.DoubleCards.activeSelf);
            // While the card offer is up, Next is refused. NoThanks closes the offer, and the
            // finish screen then blocks Restart, the style buttons and the board until Back is
            // pressed.
            Assert.False(scene.Click("Next"));
            Assert.True(scene.Click("NoThanks"));
            Assert.False(scene.Click("Restart"));
            Assert.False(scene.Click("Left"));
            Assert.False(scene.Tap(2, 2));
            // Describe's tail shows that Next and Back are the only clicks still on offer.
            Assert.EndsWith("Click: Next Back", scene.Describe());

            Assert.True(scene.Click("Back"));
            Assert.False(scene.FinishScreen.activeSelf);
            Assert.True(scene.GameScreen.activeSelf);
            Assert.True(scene.Click("Restart"));
            // Restart resets the step count to zero, and the next two taps finish level 1-1 again.
            Assert.Equal(0, scene.Cur.StepsNum);
            scene.Tap(1, 1);
            scene.Tap(2, 2);
            Assert.True(scene.FinishScreen.activeSelf);
            // Two steps are one star, drawn by the Level3 image: the second finish is recorded.
            Assert.Equal("Level3", scene.Star.sprite.name);
            NoExceptions();
        }

        [Fact]
        public void NextLevelRunsThroughBothChaptersToTheEnd()
        {
            var scene = StartLevel("1-1");
            // The levels run in order across chapters 1 and 2. The card offer does not follow
            // every finish, so it is dismissed only when it is shown.
            foreach (var level in new[] { "1-1", "1-2", "1-3", "2-1", "2-2" })
            {
                Assert.Equal(level, ScenesData.curBigIndex + "-" + ScenesData.curSmallIndex);
                Solve(scene);
                Assert.True(scene.FinishScreen.activeSelf);
                if (scene.DoubleCards.activeSelf) scene.Click("NoThanks");
                Assert.True(scene.Click("Next"));
                Assert.False(scene.FinishScreen.activeSelf);
            }
            // After the last Next the all-finished screen shows, and the saved index 2002 is
            // chapter 2, level 2.
            Assert.True(scene.AllFinishScreen.activeSelf);
            Assert.Equal(2002, GameProgress.SceneIndex);
            Assert.True(scene.Click("Levels"));
            // Start is refused until a level has been picked.
            Assert.False(scene.Click("Start"));
            scene.Click("2-1");
            Assert.True(scene.Click("Start"));
            Assert.Equal("2-1", ScenesData.curBigIndex + "-" + ScenesData.curSmallIndex);
            NoExceptions();
        }

        [Fact]
        public void RestartAndNewGameLoadTheLevelAgain()
        {
            var scene = StartLevel("1-1");
            scene.Click("Right");
            scene.Tap(2, 2);
            scene.Click("Restart");
            Assert.Equal("3,3", Specials(scene.Cur));
            Assert.Equal(0, scene.Cur.StepsNum);
            // A restart while a turn is still moving leaves the board taking taps.
            scene.Click("Right");
            // A direct click with a single frame leaves the turn in motion, so IsFinishRotate is
            // still false when Restart is pressed.
            Engine.Click(scene.Cur[2][2].obj);
            Engine.Frame();
            Assert.False(scene.Cur.IsFinishRotate);
            scene.Click("Restart");
            Assert.True(scene.Cur.IsFinishRotate);
            Assert.Equal("3,3", Specials(scene.Cur));

            // The tap made before leaving is dropped: entering 1-1 again through Levels loads both
            // the board and the target afresh.
            scene.Tap(3, 2);
            Assert.True(scene.Click("Levels"));
            scene.Click("1-1");
            scene.Click("Start");
            Assert.Equal("3,3", Specials(scene.Cur));
            Assert.Equal("2,3", Specials(scene.Target));
            NoExceptions();
        }
    }
}
