/*
 * Checks the board rules directly on a game loaded by GameHarness.Loaded, with no input driven.
 * SolvedWithEmptyAt resets picture 0 and places the empty cell, and the tests then call
 * SetMarkedToMove, SwitchSquares, CheckPuzzleSolved, PuzzleChange and ScreenToArrPosition by
 * reflection and read back the fields they change. Marks turns the marked cells and the move
 * direction into one string, so each expectation is a single comparison.
 */
using Microsoft.Xna.Framework;
using PuzzleSlide;
using Xunit;
using static PuzzleSlide.Tests.GameHarness;

namespace PuzzleSlide.Tests
{
    /// <summary>The board rules the jobs rest on, called directly on a loaded 3 × 3 game.</summary>
    public class RulesTests
    {
        /// <summary>Puts picture 0 in its solved order with the empty cell at (ex, ey).</summary>
        static Vector2[,] SolvedWithEmptyAt(Game1 game, int ex, int ey)
        {
            Call(game, "SetPuzzleArray", 0);
            Board(game)[ex, ey] = new Vector2(-1, -1);
            // blackSquare is set to the same cell as the marker so the field and the board agree.
            Set(game, "blackSquare", new Vector2(ex, ey));
            // Returns the game's own array, so a caller's writes change the board the rules see.
            return Board(game);
        }

        static string Marks(Game1 game, int cellX, int cellY)
        {
            // Marks from an earlier call are cleared first, otherwise they would add up across
            // calls.
            Call(game, "ClearMarkedToMove");
            Call(game, "SetMarkedToMove", new Vector2(cellX, cellY));
            bool[,] marks = Puzzle(game).markedToMoveArray;
            string marked = "";
            // Rows outside and columns inside give the marked cells in reading order, such as
            // "(0,2)(1,2)".
            for (int y = 0; y < 5; y++)
            {
                for (int x = 0; x < 5; x++)
                {
                    marked += marks[x, y] ? "(" + x + "," + y + ")" : "";
                }
            }
            // Vector2's text form gives the direction as, for example, "{X:1 Y:0}".
            return marked + " " + (Vector2)Get(game, "moveDirection");
        }

        [Fact]
        public void SetMarkedToMoveMarksOnlyTheTilesBetweenACellInLineAndTheEmptyCell()
        {
            Loaded(game =>
            {
                SolvedWithEmptyAt(game, 2, 2);
                // With the empty cell at (2,2), pointing at (0,2) marks both tiles to its left,
                // and the direction (1,0) points toward the empty cell they move into.
                Assert.Equal("(0,2)(1,2) {X:1 Y:0}", Marks(game, 0, 2));
                // blackSquareNew becomes the pointed cell, where the empty cell will end up.
                Assert.Equal(new Vector2(0, 2), (Vector2)Get(game, "blackSquareNew"));
                Assert.Equal("(2,0)(2,1) {X:0 Y:1}", Marks(game, 2, 0));
                // A cell in neither row nor column, the empty cell itself and a cell off the board
                // mark nothing and leave the direction at (-1,-1).
                Assert.Equal(" {X:-1 Y:-1}", Marks(game, 0, 0));
                Assert.Equal(" {X:-1 Y:-1}", Marks(game, 2, 2));
                Assert.Equal(" {X:-1 Y:-1}", Marks(game, -1, -1));
                SolvedWithEmptyAt(game, 0, 0);
                // With the empty cell at (0,0) the tiles move up or left, so the directions turn
                // negative.
                Assert.Equal("(1,0)(2,0) {X:-1 Y:0}", Marks(game, 2, 0));
                Assert.Equal("(0,1)(0,2) {X:0 Y:-1}", Marks(game, 0, 2));
            });
        }

        [Fact]
        public void SwitchSquaresShiftsTheLineTowardTheEmptyCellInEachDirection()
        {
            Loaded(game =>
            {
                Vector2[,] board = SolvedWithEmptyAt(game, 2, 2);
                // Switching from the empty (2,2) to (2,0) slides column 2 down: (2,0) becomes
                // empty and the pieces from (2,0) and (2,1) move to (2,1) and (2,2).
                Call(game, "SwitchSquares", new Vector2(2, 2), new Vector2(2, 0));
                Assert.Equal(new[] { new Vector2(-1, -1), new Vector2(2, 0), new Vector2(2, 1) }, new[] { board[2, 0], board[2, 1], board[2, 2] });
                Assert.Equal(new Vector2(2, 0), (Vector2)Get(game, "blackSquare"));
                // Each call undoes the one before, so after the row case the board must be solved
                // again with the empty cell back at (2,2).
                Call(game, "SwitchSquares", new Vector2(2, 0), new Vector2(2, 2));
                Call(game, "SwitchSquares", new Vector2(2, 2), new Vector2(0, 2));
                Assert.Equal(new[] { new Vector2(-1, -1), new Vector2(0, 2), new Vector2(1, 2) }, new[] { board[0, 2], board[1, 2], board[2, 2] });
                Call(game, "SwitchSquares", new Vector2(0, 2), new Vector2(2, 2));
                Assert.Equal(SolvedWithEmptyAt(game, 2, 2), board);
                Assert.Equal(new Vector2(2, 2), (Vector2)Get(game, "blackSquare"));
            });
        }

        [Fact]
        public void CheckPuzzleSolvedWantsEveryPieceHomeAndTheEmptyCellBottomRight()
        {
            Loaded(game =>
            {
                // The state is set to Play by reading the enum member by name, so the Play results
                // below show CheckPuzzleSolved left it unchanged.
                Set(game, "gameStateWindow", Get(game, "gameStateWindow").GetType().GetField("Play").GetValue(null));
                // Every piece is home but the empty cell is at (1,2) rather than bottom right: not
                // solved.
                Vector2[,] board = SolvedWithEmptyAt(game, 1, 2);
                board[2, 2] = new Vector2(1, 2);
                Call(game, "CheckPuzzleSolved", 0, new GameTime());
                Assert.Equal("Play", State(game));
                board = SolvedWithEmptyAt(game, 2, 2);
                // The empty cell is bottom right but two pieces are swapped: not solved.
                board[0, 0] = new Vector2(1, 0);
                board[1, 0] = new Vector2(0, 0);
                Call(game, "CheckPuzzleSolved", 0, new GameTime());
                Assert.Equal("Play", State(game));
                board = SolvedWithEmptyAt(game, 2, 2);
                Call(game, "CheckPuzzleSolved", 0, new GameTime());
                Assert.Equal("Solved", State(game));
                // On solving, the empty marker in (2,2) is replaced by its own piece.
                Assert.Equal(new Vector2(2, 2), board[2, 2]);
            });
        }

        [Fact]
        public void PuzzleChangeStepsBackOnTheLeftColumnsAndForwardOnTheRight()
        {
            Loaded(game =>
            {
                // From picture 5, column 0 steps back to 4, the middle column changes nothing and
                // column 2 steps forward to 6.
                Set(game, "currentPuzzle", 5);
                Call(game, "PuzzleChange", new Vector2(0, 1));
                Assert.Equal(4, (int)Get(game, "currentPuzzle"));
                Call(game, "PuzzleChange", new Vector2(1, 1));
                Call(game, "PuzzleChange", new Vector2(2, 1));
                Assert.Equal(6, (int)Get(game, "currentPuzzle"));
                // A point off the board changes nothing, nor does column 1 once the board is four
                // columns wide, so the picture stays at 6.
                Call(game, "PuzzleChange", new Vector2(-1, -1));
                Set(game, "puzzleXdim", 4);
                Call(game, "PuzzleChange", new Vector2(1, 1));
                Assert.Equal(6, (int)Get(game, "currentPuzzle"));
            });
        }

        [Fact]
        public void TheBoardsFarEdgesMapToNoCell()
        {
            Loaded(game =>
            {
                // On a 5 × 5 board, (449, 599) still falls in the last column and row, while x 450
                // or y 600 lies on the far edge and gives (-1,-1).
                Set(game, "puzzleXdim", 5);
                Set(game, "puzzleYdim", 5);
                Assert.Equal(new Vector2(4, 4), (Vector2)Call(game, "ScreenToArrPosition", new Vector2(449, 599)));
                Assert.Equal(new Vector2(-1, -1), (Vector2)Call(game, "ScreenToArrPosition", new Vector2(450, 300)));
                Assert.Equal(new Vector2(-1, -1), (Vector2)Call(game, "ScreenToArrPosition", new Vector2(300, 600)));
            });
        }
    }
}
