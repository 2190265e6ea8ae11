/*
 * Checks the puzzle solver's board encoding and search against the game itself. A layout is a bit
 * mask read from the 49-letter cell field of a level file, where 'S' sets the bit at row times
 * seven plus column. The tests check that a solver turn matches the same turn on a built board.
 * They also check that the value function is zero at the target, that solver paths replay step by
 * step to the target, and that stored solutions read back as chains of moves.
 */
using System.Linq;
using Albevo.AI;
using Play;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class AiRulesTests : TestBase
    {
        static OneLayout Board(string name)
        {
            // A level file is split on '-' and its third field holds the cells, so Board("2-2") is
            // the layout of Scenes/2-2.
            return MinStepShower.ToOneLayout(Resources.Load<TextAsset>("Scenes/" + name).text.Split('-')[2]);
        }

        /// <summary>
        /// The bit for a cell is r*7+c, so Cell(2, 3) is bit 17. The shift is done on a long
        /// because bits go up to 48.
        /// </summary>
        static OneLayout Cell(int r, int c) { return (OneLayout)(1L << (r * 7 + c)); }

        [Fact]
        public void LayoutBitsAreRowTimesSevenPlusColumn()
        {
            // Forty-nine 'N' cells with 'S' swapped in at index 24 (row 3, column 3) and index 48
            // (row 6, column 6).
            string cells = new string('N', 49).Remove(24, 1).Insert(24, "S").Remove(48, 1).Insert(48, "S");
            Assert.Equal(OneLayout.I33 | OneLayout.I66, MinStepShower.ToOneLayout(cells));
            Assert.Equal(2, OneLayoutFunction.Count1(OneLayout.I33 | OneLayout.I66));
            Assert.Equal(48, OneLayoutFunction.Get1Index(OneLayout.I66));
            // A RevolveInfo's layout bit picks the operation's cell, so I33 turns into an
            // operation at row 3, column 3; the two are compared through their strings.
            Assert.Equal(new RevolveOperation(3, 3, RevolveStyle.Opposite).ToString(),
                new RevolveInfo(RevolveStyle.Opposite, OneLayout.I33, 0).ToRevolveOperation().ToString());
            Assert.True(MinStepShower.IsIndex(0, 3));
            Assert.False(MinStepShower.IsIndex(0, 4));
        }

        /// <summary>The solver's turn of a layout is the board's turn for the same tap and style.</summary>
        [Fact]
        public void LayoutTurnMatchesTheBoardTurn()
        {
            var root = new GameObject("Root");
            var specials = new[] { (1, 1), (2, 1), (2, 3), (3, 3), (4, 4) };
            foreach (var style in new[] { RevolveStyle.Clockwise, RevolveStyle.Anticlockwise, RevolveStyle.Opposite })
            {
                // A fresh board is built for each style, so every turn starts from the same
                // special cells.
                var board = MakeBoard(root, ButtonListening.ListenEvent.ROTATE, ColorList.ColorStyle.NORMAL, ColorList.ColorStyle.SPECIAL);
                foreach (var (r, c) in specials) board[r][c].color = ColorList.ColorStyle.SPECIAL;
                Engine.Frame();
                var before = MinStepShower.ToOneLayout(board.ToString().Split('-')[2]);
                // RS2SRS converts the solver's style into the board's own style; the turn at (2,2)
                // must match the solver's area for I22.
                board.rotateSA(2, 2, MinStepShower.RS2SRS(style));
                var after = MinStepShower.ToOneLayout(board.ToString().Split('-')[2]);
                Assert.Equal(TransferLayouts.RevolveLayout(before, TransferLayouts.revolveAreas[OneLayout.I22], style), after);
            }
        }

        [Fact]
        public void ValueIsZeroOnlyAtTheTarget()
        {
            Assert.Equal(0, ValueGetter.GetValue(Board("2-2"), Board("2-2")));
            Assert.True(ValueGetter.GetValue(Board("2-1"), Board("2-2")) > 0);
            // A single special cell one row away from the target cell scores exactly 1.
            Assert.Equal(1, ValueGetter.GetValue(Cell(3, 3), Cell(2, 3)));
        }

        [Fact]
        public void SolverReachesTheTarget()
        {
            var start = Board("2-1");
            var target = Board("2-2");
            // Both the full and the fast search, each limited to 3, are replayed. Each step's
            // resultLayout must equal the layout reached so far.
            foreach (var path in new[] { new MinStepCalculator(start, target).GetMinStepResult(3), new MinStepCalculator(start, target).GetMinStepResult_Fast(3) })
            {
                var layout = start;
                foreach (var info in path)
                {
                    var op = info.ToRevolveOperation();
                    layout = TransferLayouts.RevolveLayout(layout, TransferLayouts.revolveAreas[Cell(op.row, op.col)], op.rs);
                    Assert.Equal(info.resultLayout, layout);
                }
                Assert.Equal(target, layout);
            }
            // From 2-1 to 2-2 the full search needs exactly three moves.
            Assert.Equal(3, new MinStepCalculator(start, target).GetMinStepResult(3).Count);
        }

        [Fact]
        public void StoredSolutionIsReadAsChainedMoves()
        {
            var moves = MinStepShower.ReadMinStep(1, 3, Board("1-2"));
            // The stored moves are all Opposite turns, from (3,1) through (2,2) to (1,3), and the
            // last one ends on the layout of level 1-3.
            Assert.Equal(new[] { "(3,1,O)", "(2,2,O)", "(1,3,O)" }, moves.Select(m => m.ToRevolveOperation().ToString()));
            Assert.Equal(Board("1-3"), moves.Last().resultLayout);
            // Asking for a level that has no stored solution gives null, not an empty list.
            Assert.Null(MinStepShower.ReadMinStep(9, 9, Board("1-2")));
        }
    }
}
