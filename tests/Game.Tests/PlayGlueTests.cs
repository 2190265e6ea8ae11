/*
 * Builds the play scene through PlayScene, wires private fields with Engine.Set, advances frames
 * with Engine.Frame, and then checks active flags, positions and board state. The tutorial test
 * presses each scripted step through TeachAnimatorControler.NextButton and follows its pointer.
 * The effect test watches one spinner clone appear, turn, shrink and be destroyed. The dot-grid
 * and tip tests each build their own inactive root, so that every field is set before activation
 * runs the components' start-up code.
 */
using System.Linq;
using Albevo;
using Play;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The play screen's extras: the tutorial, the turn effects, the dot grid and the tips.</summary>
    public class PlayGlueTests : TestBase
    {
        /// <summary>
        /// Single throws unless exactly one ButtonImage has this name, so the test looks the style
        /// buttons up only after Start has opened a level.
        /// </summary>
        static Button StyleButton(string name) { return Object.FindObjectsOfType<ButtonImage>().Single(b => b.name == name).GetComponent<Button>(); }

        [Fact]
        public void TutorialClicksEachStepForThePlayer()
        {
            var scene = PlayScene.Build();
            var teach = PlayScene.Make<TeachAnimatorControler>("Teach", scene.GameScreen);
            var guide = PlayScene.Make<Image>("Guide", scene.GameScreen, false).gameObject;
            var pointer = PlayScene.Make<Image>("Pointer", guide).transform;
            var hide = PlayScene.Make<Image>("Hide", scene.GameScreen).gameObject;
            // The tutorial gets the current board as "six", and the later pointer checks show that
            // it reads cell objects from that board.
            Engine.Set(teach, "six", scene.Cur);
            Engine.Set(teach, "TeachObj", guide);
            Engine.Set(teach, "TeachButton", pointer);
            Engine.Set(teach, "HideImage", hide);
            scene.Click("1-1");
            scene.Click("Start");
            // These fields are set only after Start, because StyleButton needs the style buttons
            // to exist.
            Engine.Set(teach, "LeftButton", StyleButton("Left"));
            Engine.Set(teach, "OppositeButton", StyleButton("Opposite"));
            Engine.Set(teach, "RightButton", StyleButton("Right"));
            // There are two scripted steps: first choose the right turn, then tap the cell at row
            // 2, column 2.
            Engine.Set(teach, "clickPos", new[]
            {
                new TeachAnimatorControler.ClickPos { rotateButton = Sixangles.RotateStyle.RIGHT },
                new TeachAnimatorControler.ClickPos { row = 2, col = 2 },
            });
            // Once the scene settles, the guide is shown and the pointer rests on the first step's
            // target, the Right button.
            scene.Settle();
            Assert.True(guide.activeSelf);
            Assert.Equal(StyleButton("Right").transform.position, pointer.position);

            // The first press selects the RIGHT style for the player, moves the pointer on to cell
            // 2,2 and hides the Hide image.
            teach.NextButton();
            Assert.Equal(Sixangles.RotateStyle.RIGHT, ButtonListening.rotateStyle);
            Assert.Equal(scene.Cur[2][2].obj.transform.position, pointer.position);
            Assert.False(hide.activeSelf);
            // The second press taps 2,2 with a right turn. One step is counted and the special
            // ball moves from 3,3 to 3,2, as in the plain tap test, and the guide closes.
            teach.NextButton();
            scene.Settle();
            Assert.False(guide.activeSelf);
            Assert.Equal(1, scene.Cur.StepsNum);
            Assert.Equal(ColorList.ColorStyle.SPECIAL, scene.Cur[3][2].color);
            NoExceptions();
        }

        [Fact]
        public void TurnLeavesASpinningEffectThatGoes()
        {
            var scene = PlayScene.Build();
            // RotateEffect reads its prefabs from the fields rightPrefab, leftPrefab and
            // oppositePrefab, which the loop fills in; each prefab gets a shrinking
            // RotateEffectOnObj.
            var effect = scene.Cur.gameObject.AddComponent<RotateEffect>();
            foreach (var style in new[] { "right", "left", "opposite" })
            {
                var prefab = Engine.Prefab(style);
                Engine.Set(prefab.AddComponent<RotateEffectOnObj>(), "isShrink", true);
                Engine.Set(effect, style + "Prefab", prefab);
            }
            scene.Click("1-1");
            scene.Click("Start");
            scene.Click("Right");
            // The cell is clicked directly and only one frame is run, so the spinner is checked
            // while the turn is still under way.
            Engine.Click(scene.Cur[2][2].obj);
            Engine.Frame();
            // Unity names instances "<prefab>(Clone)", so this name shows that the right-turn
            // prefab was used, and it was placed at the tapped cell.
            var spin = scene.Cur.GetComponentsInChildren<RotateEffectOnObj>().Single();
            Assert.Equal("right(Clone)", spin.name);
            Assert.Equal(scene.Cur[2][2].obj.transform.position, spin.transform.position);
            // After 30 frames the spinner has rotated away from identity and shrunk below scale 1.
            // Forty frames later it is gone; Unity's == reports destroyed objects as null.
            Engine.Frames(30);
            Assert.NotEqual(Quaternion.identity.ToString(), spin.transform.rotation.ToString());
            Assert.True(spin.transform.localScale.x < 1f);
            Engine.Frames(40);
            Assert.True(spin == null);
            NoExceptions();
        }

        [Fact]
        public void DotGridShowsFromChapterFour()
        {
            var root = new GameObject("Root");
            // The root stays inactive until the fields are set, because activation is what makes
            // Backpoints build its dots.
            root.SetActive(false);
            var dots = PlayScene.Make<Backpoints>("Backpoints", root);
            var grid = PlayScene.Make<Image>("Grid", root).transform;
            var teacher = PlayScene.Make<Image>("Teacher", root).gameObject;
            Engine.Set(dots, "backpointPrefab", Engine.Prefab("Dot"));
            Engine.Set(dots, "backpointsRoot", grid);
            Engine.Set(dots, "teacher", teacher);
            // On activation, Backpoints instantiates 37 dots under the grid and starts with the
            // grid hidden.
            root.SetActive(true);
            Assert.Equal(37, grid.childCount);
            Assert.False(grid.gameObject.activeSelf);
            Engine.Frame();
            Assert.False(teacher.activeSelf);
            // The grid and the teacher appear on the next frame after the chapter index becomes 4.
            ScenesData.curBigIndex = 4;
            Engine.Frame();
            Assert.True(grid.gameObject.activeSelf);
            Assert.True(teacher.activeSelf);
            // OpenClose toggles the grid, and the change shows after one frame.
            dots.OpenClose();
            Engine.Frame();
            Assert.False(grid.gameObject.activeSelf);
        }

        [Fact]
        public void TipShowsAtMostItsCountWithinItsRange()
        {
            var root = new GameObject("Root");
            root.SetActive(false);
            PlayScene.Make<GameDataManager>("Data", root);
            var screen = PlayScene.Make<ProgressEnable>("Screen", root, false);
            var tip = PlayScene.Make<Image>("Tip", root, false).gameObject;
            var data = new ProgressEnableData();
            // The tip may show at most twice, counted under the PlayerPrefs key "Tip". It shows
            // only for progress 1002 to 1003; saved scene indices use chapter*1000+level, so 1001
            // is level 1-1 and 1002 is level 1-2.
            Engine.Set(data, "maxShowTime", 2);
            Engine.Set(data, "minProgress", 1002);
            Engine.Set(data, "maxProgress", 1003);
            Engine.Set(data, "keyName", "Tip");
            Engine.Set(data, "targetObj", tip);
            Engine.Get<System.Collections.Generic.List<ProgressEnableData>>(screen, "dataList").Add(data);
            root.SetActive(true);
            screen.gameObject.SetActive(true);
            Assert.False(tip.activeSelf);

            // Level index 2 brings progress to 1002, inside the range. Each re-enable then shows
            // the tip until the count reaches 2, so the third enable leaves it hidden.
            ScenesData.curSmallIndex = 2;
            foreach (var shown in new[] { true, true, false })
            {
                screen.gameObject.SetActive(false);
                tip.SetActive(false);
                screen.gameObject.SetActive(true);
                Assert.Equal(shown, tip.activeSelf);
            }
            Assert.Equal(2, PlayerPrefs.GetInt("Tip"));
            // CheckActive applies the same count rule, so with the count used up the tip stays
            // hidden.
            screen.CheckActive();
            Assert.False(tip.activeSelf);
        }
    }
}
