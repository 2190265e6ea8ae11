/*
 * Tests for the level-design tools. Each test copies the Scenes, TestScenes and Steps resource
 * folders into a fresh Project folder under the test's data path and makes that the working
 * directory, so every relative Assets/Resources path the tools read or write lands in the copy.
 * Dispose restores the old directory before the base class deletes the data path. Components are
 * wired on an inactive root and then activated, and the tests drive them with Engine frames,
 * polling the files the tools write.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Albevo;
using Albevo.AI;
using Play;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using RevolveStyle = Albevo.RevolveStyle;

namespace Game.Tests
{
    /// <summary>The level-design tools, run in a working folder of their own as the editor runs them.</summary>
    public class ToolsTests : TestBase
    {
        /// <summary>
        /// oldDirectory is read when the instance is created, before the constructor switches to
        /// work.
        /// </summary>
        readonly string work, oldDirectory = Environment.CurrentDirectory;

        public ToolsTests()
        {
            string source = Resources.Root;
            work = Path.Combine(DataPath, "Project");
            foreach (var dir in new[] { "Scenes", "TestScenes", "Steps" })
            {
                Directory.CreateDirectory(Path.Combine(work, "Assets", "Resources", dir));
                // Only the top-level files of each folder are copied; subfolders are not.
                foreach (var file in Directory.GetFiles(Path.Combine(source, dir)))
                    File.Copy(file, Path.Combine(work, "Assets", "Resources", dir, Path.GetFileName(file)));
            }
            // This is done last, after the copies exist, so Res paths from here on resolve inside
            // work.
            Environment.CurrentDirectory = work;
        }

        public override void Dispose()
        {
            // Leaves the folder before base.Dispose deletes the data path that contains work.
            Environment.CurrentDirectory = oldDirectory;
            base.Dispose();
        }

        /// <summary>
        /// Relative path, resolved against the current directory, which is the work copy.
        /// </summary>
        static string Res(string path) { return Path.Combine("Assets", "Resources", path); }

        /// <summary>
        /// The layout is the third '-'-separated field of the scene text, so "1-1-x" gives "x".
        /// </summary>
        static OneLayout Layout(string level) { return MinStepShower.ToOneLayout(Resources.Load<TextAsset>("Scenes/" + level).text.Split('-')[2]); }

        /// <summary>The solver batch, with its Start's override "big-small-min-max-count-frame-coroutines".</summary>
        static RunMinStep Runner(string initText, int threads = 4)
        {
            // The root stays inactive while the fields are set, so RunMinStep only starts once its
            // Text inputs and thread count are in place.
            var root = new GameObject("Root");
            root.SetActive(false);
            var run = PlayScene.Make<RunMinStep>("Run", root);
            var init = PlayScene.Make<Text>("Init", root);
            init.text = initText;
            Engine.Set(run, "InitText", init);
            Engine.Set(run, "OutputText", PlayScene.Make<Text>("Output", root));
            // With 0 threads the batch has only its coroutines to solve with.
            Engine.Set(run, "ThreadNumber", threads);
            root.SetActive(true);
            return run;
        }

        [Fact]
        public void EditorChangesColoursSavesAndLoadsLayouts()
        {
            var root = new GameObject("Root");
            // The EventSystem and tools are wired before activation so the board's first frame
            // sees them.
            root.SetActive(false);
            PlayScene.Make<UnityEngine.EventSystems.EventSystem>("EventSystem", root);
            var board = MakeBoard(root, ButtonListening.ListenEvent.CHANGE_COLOR, ColorList.ColorStyle.NORMAL, ColorList.ColorStyle.SPECIAL);
            var save = PlayScene.Make<SaveLayout>("Save", root);
            save.sa = board;
            save.txtName = PlayScene.Make<Text>("Name", root);
            save.txtName.text = "mine";
            var show = PlayScene.Make<LayoutShow>("Show", root);
            show.sa = board;
            root.SetActive(true);
            Engine.Frame();

            // With two colours, each click moves the tile to the next colour and wraps, NORMAL to
            // SPECIAL to NORMAL.
            Engine.Click(board[3][3].obj);
            Engine.Frame();
            Assert.Equal(ColorList.ColorStyle.SPECIAL, board[3][3].color);
            Assert.Equal("SPECIAL(Clone)", board[3][3].obj.name);
            Engine.Click(board[3][3].obj);
            Engine.Frame();
            Assert.Equal(ColorList.ColorStyle.NORMAL, board[3][3].color);
            Engine.Click(board[2][3].obj);
            Engine.Frame();
            Assert.Equal(37, Engine.GuiDraws.Count);
            // At this point only [2][3] is SPECIAL, and exactly one GUI draw ends with the red
            // "S".
            Assert.Single(Engine.GuiDraws, d => d.EndsWith("\"S\" red"));

            save.saveIntoTextAsset();
            // The board with only [2][3] special must serialise exactly as Scenes/1-1; TrimEnd
            // drops any trailing whitespace the save adds.
            Assert.Equal(Resources.Load<TextAsset>("Scenes/1-1").text, File.ReadAllText(Res("TestScenes/mine.txt")).TrimEnd());
            save.txtName.text = "1-2";
            save.loadInGame();
            Engine.Frame();
            // loadInGame reads the named level from Scenes; after a frame the tiles carry 1-2's
            // colours and matching prefab clones.
            Assert.Equal(Resources.Load<TextAsset>("Scenes/1-2").text, board.ToString());
            Assert.Equal("SPECIAL(Clone)", board[4][1].obj.name);
            save.txtName.text = "mine";
            // Loads the file saved above by name; no frame runs before the check, so the board's
            // text is already updated.
            save.loadToSixangles();
            Assert.Equal(Resources.Load<TextAsset>("Scenes/1-1").text, board.ToString());

            // Adding HideLayoutShow next to the LayoutShow stops all GUI drawing on the next
            // frame.
            show.gameObject.AddComponent<HideLayoutShow>();
            Engine.Frame();
            Assert.Empty(Engine.GuiDraws);
            NoExceptions();
        }

        [Fact]
        public void BatchSolverWritesALineALevelAndWidensItsSearch()
        {
            // Searches depths 5 to 6 with four threads and one coroutine.
            Runner("1-0-5-6-10000-1000-1");
            var clock = Stopwatch.StartNew();
            // A missing file reads as no lines, so polling starts before the solver writes
            // anything. The count of 5 and the Substring calls below assume no trailing newline.
            Func<string, string[]> lines = file => File.Exists(Res("Steps/" + file)) ? File.ReadAllText(Res("Steps/" + file)).Split('\n') : new string[0];
            // Sleeping between frames gives the solver threads time to work, and the 20 s limit
            // ends the loop if they stall.
            while (lines("6.txt").Length < 5 && clock.ElapsedMilliseconds < 20000) { Engine.Frame(); Thread.Sleep(5); }

            foreach (var file in new[] { "5.txt", "6.txt" })
            {
                // Lines may arrive in any order, so they are sorted by level prefix before
                // comparing.
                Assert.Equal(new[] { "1-1", "1-2", "1-3", "2-1", "2-2" }, lines(file).Select(l => l.Substring(0, 3)).OrderBy(l => l));
                File.Copy(Res("Steps/" + file), Res("Steps/MinSteps.txt"), true);
                foreach (var level in new[] { "1-1", "1-2", "1-3", "2-1", "2-2" })
                {
                    // The start layout is the previous level: for "1-1", level[2] - '1' is 0,
                    // giving "1-0". Chapter and level come from the digit characters minus '0'.
                    var moves = MinStepShower.ReadMinStep(level[0] - '0', level[2] - '0', Layout(level[0] + "-" + (level[2] - '1')));
                    // Replaying the stored moves must end on the level's own layout.
                    Assert.Equal(Layout(level), moves.Last().resultLayout);
                }
            }
            Assert.Equal("1-1-1-", lines("5.txt").Single(l => l.StartsWith("1-1-")).Substring(0, 6));
            NoExceptions();
        }

        /// <summary>A coroutine's search that ends before its first yield frees its slot; a chapter with only level 0 ends the batch.</summary>
        [Fact]
        public void CoroutinesAloneSolveEveryLevel()
        {
            // Chapter 3 then has only level 0, which ends the batch after chapter 2.
            File.Copy(Res("Scenes/2-0.txt"), Res("Scenes/3-0.txt"));
            Runner("1-0-5-5-10000-1000-1", 0);
            Assert.True(Engine.FramesUntil(() => File.Exists(Res("Steps/5.txt")) && File.ReadAllText(Res("Steps/5.txt")).Split('\n').Length == 5, 200));
            // Extra frames show that nothing further is appended once the batch ends.
            Engine.Frames(10);
            // Unlike the threaded test, the lines are compared unsorted, so coroutines must write
            // them in level order.
            Assert.Equal(new[] { "1-1", "1-2", "1-3", "2-1", "2-2" }, File.ReadAllText(Res("Steps/5.txt")).Split('\n').Select(l => l.Substring(0, 3)));
            NoExceptions();
        }

        [Fact]
        public void QuitStopsTheSolverThreads()
        {
            MinStepThread[] threads;
            // Holding the lock stops the threads from writing their lines, so the quit arrives
            // while each one is blocked.
            lock (RunMinStep.locker)
            {
                // The threads finish their searches and wait to write their lines.
                var run = Runner("1-0-5-5-10000-1000-0");
                Engine.Frame();
                threads = Engine.Get<MinStepThread[]>(run, "threads");
                var clock = Stopwatch.StartNew();
                while (threads.Any(t => t.TState != System.Threading.ThreadState.WaitSleepJoin) && clock.ElapsedMilliseconds < 5000) Thread.Sleep(10);
                run.QuitGame();
                Engine.Frame();
                Assert.True(Engine.QuitRequested);
            }
            var wait = Stopwatch.StartNew();
            while (threads.Any(t => (t.TState & (System.Threading.ThreadState.Stopped | System.Threading.ThreadState.Aborted)) == 0) && wait.ElapsedMilliseconds < 5000) Thread.Sleep(10);
            Assert.All(threads, t => Assert.NotEqual(0, (int)(t.TState & (System.Threading.ThreadState.Stopped | System.Threading.ThreadState.Aborted))));
            // No thread wrote its line after the quit.
            Assert.False(File.Exists(Res("Steps/5.txt")));
        }

        [Fact]
        public void DemoSolvesThenReplaysAMovePerClick()
        {
            var root = new GameObject("Root");
            root.SetActive(false);
            var board = MakeBoard(root, ButtonListening.ListenEvent.NOTHING, ColorList.ColorStyle.NORMAL, ColorList.ColorStyle.SPECIAL);
            var demo = PlayScene.Make<MinStep>("Demo", root);
            Engine.Set(demo, "six", board);
            root.SetActive(true);
            // The demo solves first; isFinish turning true marks the search done, within 1000
            // frames.
            Assert.True(Engine.FramesUntil(() => Engine.Get<bool>(demo, "isFinish"), 1000));
            Assert.Equal(Resources.Load<TextAsset>("Scenes/1-1").text, board.ToString());
            Assert.NotEmpty(Engine.GuiDraws);
            for (int i = 0; i < 2; i++)
            {
                // Each press is followed by 40 frames so the move's animation can finish before
                // the next one.
                Engine.PressMouse(0);
                Engine.Frames(40);
            }
            Assert.Equal(Resources.Load<TextAsset>("Scenes/1-2").text, board.ToString());
            NoExceptions();
        }

        [Fact]
        public void ThresholdsAreWrittenFromTheShortestSolutions()
        {
            // Deleting the old Steps.txt makes sure the assert reads a file the converter has just
            // written.
            File.Delete(Res("Steps/Steps.txt"));
            File.WriteAllText(Res("Steps/MinSteps.txt"), "1-1-4-9-{(2,2,A)}\n2-1-1-1-{(2,3,O)}");
            PlayScene.Make<MinSteps2Steps>("Convert", new GameObject("Root"));
            // The root is active from the start, so one frame is enough for the converter to write
            // its output.
            Engine.Frame();
            Assert.Equal("1-1-4-6-8-17\n2-1-1-1-2-8", File.ReadAllText(Res("Steps/Steps.txt")));
        }

        /// <summary>The search's turn of the special nodes is the board's turn for the same centre and style.</summary>
        [Fact]
        public void NodeTurnMatchesTheBoardTurn()
        {
            var root = new GameObject("Root");
            foreach (var style in new[] { RevolveStyle.Clockwise, RevolveStyle.Anticlockwise, RevolveStyle.Opposite })
            {
                // Each style gets a fresh board on the shared root, so earlier turns don't carry
                // over.
                var board = MakeBoard(root, ButtonListening.ListenEvent.NOTHING, ColorList.ColorStyle.NORMAL, ColorList.ColorStyle.SPECIAL);
                var specials = new[] { new RCIndex(1, 1), new RCIndex(2, 1), new RCIndex(2, 3), new RCIndex(3, 3), new RCIndex(4, 4) };
                foreach (var n in specials) board[n.R][n.C].color = ColorList.ColorStyle.SPECIAL;
                // The frame applies the colours set above before the board is turned.
                Engine.Frame();
                board.rotateSA(2, 2, style == RevolveStyle.Clockwise ? Sixangles.RotateStyle.RIGHT : style == RevolveStyle.Anticlockwise ? Sixangles.RotateStyle.LEFT : Sixangles.RotateStyle.OPPOSITE);
                var nodes = new SpecialNodes { CurNodes = specials };
                nodes.RevolveArround(new OneStep(2, 2, style));
                // Scans rows and columns 0 to 6: k = 23 gives row 3, column 2.
                var turned = new SpecialNodes { CurNodes = Enumerable.Range(0, 49).Where(k => board[k / 7][k % 7].color == ColorList.ColorStyle.SPECIAL).Select(k => new RCIndex(k / 7, k % 7)).ToArray() };
                Assert.True(nodes.Match(turned));
                nodes.Undo(new OneStep(2, 2, style));
                // The expected nodes are listed in reverse order, which Match accepts because it
                // ignores order.
                Assert.True(nodes.Match(new SpecialNodes { CurNodes = new[] { new RCIndex(4, 4), new RCIndex(3, 3), new RCIndex(2, 3), new RCIndex(2, 1), new RCIndex(1, 1) } }));
            }
        }

        [Fact]
        public void NodeRulesMatchIgnoringOrderAndCostByTheCellTable()
        {
            var a = new SpecialNodes { CurNodes = new[] { new RCIndex(4, 4), new RCIndex(2, 2) } };
            var b = new SpecialNodes { CurNodes = new[] { new RCIndex(2, 2), new RCIndex(4, 4) } };
            Assert.True(a.Match(b));
            Assert.False(a.Match(new SpecialNodes { CurNodes = new[] { new RCIndex(2, 2), new RCIndex(4, 3) } }));
            // Identical node sets cost nothing to reach.
            Assert.Equal(0, a.GetValueTo(b));
            Assert.Equal(1, StepOf121.GetStepOf(3, 3, 2, 3));
            Assert.Equal(4, StepOf121.GetStepOf(6, 3, 0, 0));
            Assert.Equal(2, new SpecialNodes { CurNodes = new[] { new RCIndex(3, 3), new RCIndex(4, 4) } }
                .GetValueTo(new SpecialNodes { CurNodes = new[] { new RCIndex(2, 3), new RCIndex(4, 3) } }));
            // After the file states 4 for this pair, the lookup still gives 1, so the table does
            // not take up this later write.
            File.WriteAllText(Res("TestScenes/one2one.txt"), "3-3-2-3-4");
            Assert.Equal(1, StepOf121.GetStepOf(3, 3, 2, 3));
        }

        [Fact]
        public void SearchFindsTheShortestDepth()
        {
            var data = new SixangleData(MinStep.DirPath + "1-2", MinStep.DirPath + "1-3", 60);
            var search = new AllSteps(data);
            while (!search.CurNodes.Match(data.TargetNodes)) search.NextStep();
            Assert.Equal(3, search.CurDepth);
            var pair = new SixangleData(MinStep.DirPath + "2-0", MinStep.DirPath + "2-1", 60);
            // Level 2-0 has two special nodes.
            Assert.Equal(2, pair.Nodes.Lenght);
            search = new AllSteps(pair);
            while (!search.CurNodes.Match(pair.TargetNodes)) search.NextStep();
            Assert.Equal(2, search.CurDepth);
        }
    }
}
