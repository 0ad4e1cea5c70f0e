/*
 * Plays each job of the game end to end: every test hands GameHarness.Run a script that clicks or
 * types into the real window through Player, then reads Game1's private fields to check menu
 * state, board contents and music. Tests that need a game in progress reach Play through
 * StartGame, which clicks Play and waits out the scramble. AssertMenuWithBoardsReset is the shared
 * check that a return to the menu has put every picture's board back in order and shown the menu
 * controls again. Each script runs on a background task while the game loop runs on the test
 * thread, so state that changes over frames is polled with WaitFor rather than read once.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using PuzzleSlide;
using Xunit;
using static PuzzleSlide.Tests.GameHarness;

namespace PuzzleSlide.Tests
{
    /// <summary>
    /// One test a job of the game, driven through its window with real input under Xvfb.
    /// Points are window coordinates of the 700 × 700 window.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// Points inside the picture area of the menu layout; the browse test shows that a click on
        /// the first steps forward one picture and a click on the second steps back.
        /// </summary>
        static readonly Point NextPicture = new Point(380, 400);
        static readonly Point PreviousPicture = new Point(80, 400);
        /// <summary>
        /// The Exit point is clicked both in a game and in the menu, and it does something
        /// different in each.
        /// </summary>
        static readonly Point PlayButton = new Point(540, 540);
        static readonly Point ExitButton = new Point(640, 640);

        /// <summary>Centre of a board cell in the 3 × 3 game layout, whose cells are 193 px from 20.</summary>
        static Point Cell(int x, int y) => new Point(20 + 193 * x + 96, 20 + 193 * y + 96);

        static void Click(Player player, Point p) => player.Click(p.X, p.Y);

        static void StartGame(Game1 game, Player player)
        {
            Click(player, PlayButton);
            // The scramble is animated slide by slide, so it gets up to 15 s before Play is
            // required.
            Assert.True(WaitFor(() => State(game) == "Play", 15000), "the scramble did not end in Play");
        }

        static void AssertMenuWithBoardsReset(Game1 game)
        {
            Assert.Equal("MenuMain", State(game));
            PuzzleData puzzle = Puzzle(game);
            // In the menu layout puzzle 0 sits at x 20 to 450 and y 200 to 600, not on the full
            // game board.
            Assert.Equal(new[] { 20, 200, 450, 600 }, new[] { puzzle.screenStartX, puzzle.screenStartY, puzzle.screenEndX, puzzle.screenEndY });
            // All 22 boards are checked over the whole 5 × 5 array, not only the 3 × 3 in use, so
            // every cell must hold its own coordinates and no empty marker (-1,-1) may be left
            // anywhere.
            for (int i = 0; i < 22; i++)
            {
                for (int x = 0; x < 5; x++)
                {
                    for (int y = 0; y < 5; y++)
                    {
                        Assert.Equal(new Vector2(x, y), Board(game, i)[x, y]);
                    }
                }
            }
            Assert.True(Menu(game, "mainMenu")[0].Visible, "Play is hidden");
            Assert.All(Menu(game, "radioMenu"), item => Assert.True(item.Visible));
        }

        [Fact]
        public void StartShowsTheMenuWithTheFirstOfTwentyTwoPicturesOnThreeByThree()
        {
            Run((game, player) =>
            {
                // The music can take some frames to start, so its state is polled instead of read
                // once.
                Assert.True(WaitFor(() => ((SoundEffectInstance)Get(game, "menuGlasbaInstance")).State == SoundState.Playing), "no music");
                AssertMenuWithBoardsReset(game);
                Assert.Equal(22, (int)Get(game, "numPuzzles"));
                Assert.Equal(0, (int)Get(game, "currentPuzzle"));
                Assert.Equal(3, (int)Get(game, "puzzleXdim"));
                Assert.Equal(3, (int)Get(game, "puzzleYdim"));
                Assert.True(Menu(game, "mainMenu")[1].Visible, "Exit is hidden");
            });
        }

        [Fact]
        public void BoardClicksBrowseThePicturesAndStopAtBothEnds()
        {
            Run((game, player) =>
            {
                Click(player, NextPicture);
                Assert.Equal(1, (int)Get(game, "currentPuzzle"));
                Click(player, PreviousPicture);
                Assert.Equal(0, (int)Get(game, "currentPuzzle"));
                Click(player, PreviousPicture);
                Assert.Equal(0, (int)Get(game, "currentPuzzle"));
                // Jumps straight to the last index of the 22 pictures instead of clicking 21
                // times; the next click must then leave it at 21.
                Set(game, "currentPuzzle", 21);
                Click(player, NextPicture);
                Assert.Equal(21, (int)Get(game, "currentPuzzle"));
            });
        }

        [Fact]
        public void RadioButtonSetsGridAndScrambleAndIsTheOnlyOneActive()
        {
            Run((game, player) =>
            {
                // A point inside the third radio button; by the asserts it picks a 5 × 5 grid with
                // 45 scramble moves and clears the other two buttons.
                player.Click(580, 400);
                Assert.Equal(5, (int)Get(game, "puzzleXdim"));
                Assert.Equal(5, (int)Get(game, "puzzleYdim"));
                Assert.Equal(45, (int)Get(game, "scrambleMovesMax"));
                Assert.Equal(new[] { false, false, true }, System.Array.ConvertAll(Menu(game, "radioMenu"), item => item.IsActive));
            });
        }

        [Fact]
        public void SoundCheckBoxStopsAndRestartsTheMusic()
        {
            Run((game, player) =>
            {
                var music = (SoundEffectInstance)Get(game, "menuGlasbaInstance");
                Assert.True(WaitFor(() => music.State == SoundState.Playing), "no music at the start");
                // The sound check box; unticking it must stop the music at once, while restarting
                // is polled because it can take frames.
                player.Click(150, 665);
                Assert.False(Menu(game, "checkBoxMenu")[0].IsActive);
                Assert.Equal(SoundState.Stopped, music.State);
                player.Click(150, 665);
                Assert.True(Menu(game, "checkBoxMenu")[0].IsActive);
                Assert.True(WaitFor(() => music.State == SoundState.Playing), "the music did not restart");
            });
        }

        [Fact]
        public void NumbersCheckBoxTurnsTheNumbersOnAndOff()
        {
            Run((game, player) =>
            {
                // The numbers check box starts unticked, so the first click turns it on.
                player.Click(370, 665);
                Assert.True(Menu(game, "checkBoxMenu")[1].IsActive);
                player.Click(370, 665);
                Assert.False(Menu(game, "checkBoxMenu")[1].IsActive);
            });
        }

        [Fact]
        public void PlayScramblesTheBoardWithAnimatedSlidesThenHandsItToThePlayer()
        {
            Run((game, player) =>
            {
                Click(player, PlayButton);
                // Click returns as soon as the game has taken the click, so the state is already
                // Scramble or Slide and no longer MenuMain.
                Assert.Contains(State(game), new[] { "Scramble", "Slide" });
                Assert.True(WaitFor(() => State(game) == "Play", 15000), "the scramble did not end in Play");
                Assert.False(Menu(game, "mainMenu")[0].Visible, "Play is still shown");
                Assert.All(Menu(game, "radioMenu"), item => Assert.False(item.Visible));
                PuzzleData puzzle = Puzzle(game);
                Assert.Equal(new[] { 20, 20, 600, 600 }, new[] { puzzle.screenStartX, puzzle.screenStartY, puzzle.screenEndX, puzzle.screenEndY });
                // Collecting the nine cells as a set proves no piece is duplicated; the piece
                // (2,2) must be missing because the empty marker took its place.
                var pieces = new HashSet<Vector2>();
                for (int x = 0; x < 3; x++)
                {
                    for (int y = 0; y < 3; y++)
                    {
                        pieces.Add(puzzle.imageArray[x, y]);
                    }
                }
                Assert.Equal(9, pieces.Count);
                Assert.DoesNotContain(new Vector2(2, 2), pieces);
                // blackSquare must point at the very cell that holds the marker.
                Vector2 empty = (Vector2)Get(game, "blackSquare");
                Assert.Equal(new Vector2(-1, -1), puzzle.imageArray[(int)empty.X, (int)empty.Y]);
            });
        }

        [Fact]
        public void PointingMarksTheTilesInTheEmptyRowAndAClickSlidesThem()
        {
            Run((game, player) =>
            {
                StartGame(game, player);
                Vector2 empty = (Vector2)Get(game, "blackSquare");
                int row = (int)empty.Y;
                int from = (int)empty.X;
                // Aims at the far end of the empty cell's row: an empty cell in column 0 or 1 aims
                // at column 2, one in column 2 aims at column 0. Example: empty at (0,1) gives to
                // 2 and step 1.
                int to = from < 2 ? 2 : 0;
                int step = to > from ? 1 : -1;
                // Cell(2,1) is (20 + 386 + 96, 20 + 193 + 96) = (502, 309), the middle of that
                // cell on the 20 to 600 game board.
                player.MoveTo(Cell(to, row).X, Cell(to, row).Y);
                Assert.True(WaitFor(() =>
                {
                    bool[,] marks = Puzzle(game).markedToMoveArray;
                    for (int x = 0; x < 5; x++)
                    {
                        for (int y = 0; y < 5; y++)
                        {
                            // Only cells of that row past the empty cell, up to and including the
                            // pointed one, may be marked; with from 0 and to 2 that is columns 1
                            // and 2, and all other 23 marks must be false.
                            bool between = y == row && (x - from) * step > 0 && (to - x) * step >= 0;
                            if (marks[x, y] != between)
                            {
                                return false;
                            }
                        }
                    }
                    return true;
                }), "the marks are not the tiles between the pointer and the empty cell");

                var before = (Vector2[,])Board(game).Clone();
                Click(player, Cell(to, row));
                Assert.True(WaitFor(() => State(game) == "Play"), "the slide did not end");
                Assert.Equal(new Vector2(to, row), (Vector2)Get(game, "blackSquare"));
                // Each tile moved one cell toward the old empty cell: with from 0 and to 2, cell 0
                // now holds what was in cell 1, cell 1 what was in cell 2, and the pointed cell is
                // empty.
                for (int x = from; x != to; x += step)
                {
                    Assert.Equal(before[x + step, row], Board(game)[x, row]);
                }
                Assert.Equal(new Vector2(-1, -1), Board(game)[to, row]);

                var after = (Vector2[,])Board(game).Clone();
                // The empty cell is now at (to, row); adding 1 mod 3 to both gives a cell in
                // neither its row nor its column, so the click must leave the board alone. The
                // sleep gives a wrongly started slide time to show.
                Click(player, Cell((to + 1) % 3, (row + 1) % 3));
                System.Threading.Thread.Sleep(400);
                Assert.Equal("Play", State(game));
                Assert.Equal(after, Board(game));
            });
        }

        [Fact]
        public void TheClickThatSolvesShowsTheWholePictureThenTheMenuReturns()
        {
            Run((game, player) =>
            {
                StartGame(game, player);
                // Board returns the game's own array, so writing into it sets up the position
                // directly.
                Vector2[,] board = Board(game);
                for (int x = 0; x < 3; x++)
                {
                    for (int y = 0; y < 3; y++)
                    {
                        board[x, y] = new Vector2(x, y);
                    }
                }
                // One move from solved: the empty cell at (1,2) and the piece (1,2) sitting at
                // (2,2); clicking (2,2) slides it home and leaves the empty cell bottom right.
                board[1, 2] = new Vector2(-1, -1);
                board[2, 2] = new Vector2(1, 2);
                Set(game, "blackSquare", new Vector2(1, 2));
                Click(player, Cell(2, 2));
                Assert.True(WaitFor(() => State(game) == "Solved"), "the board was not seen as solved");
                // Once solved, the bottom-right cell shows its own piece again instead of the
                // empty marker.
                Assert.Equal(new Vector2(2, 2), board[2, 2]);
                // The menu comes back without any input, allowed up to 8 s.
                Assert.True(WaitFor(() => State(game) == "MenuMain", 8000), "the menu did not return");
                AssertMenuWithBoardsReset(game);
            });
        }

        [Fact]
        public void ExitLeavesAGameForTheMenuAndQuitsFromTheMenu()
        {
            Run((game, player) =>
            {
                StartGame(game, player);
                Click(player, ExitButton);
                AssertMenuWithBoardsReset(game);
                // Waiting 500 ms with no end of the run shows that Exit in a game only went back
                // to the menu.
                Assert.False(player.RunEnded(500), "Exit in a game closed the program");
                // Click stops waiting once the run has ended, so this click returns even though it
                // quits.
                Click(player, ExitButton);
                Assert.True(player.RunEnded(), "Exit in the menu did not end the game");
            });
        }

        [Fact]
        public void EscapeLeavesAGameForTheMenuAndASecondPressQuits()
        {
            Run((game, player) =>
            {
                StartGame(game, player);
                // Press focuses the window first so the key reaches the game.
                player.Press("Escape");
                Assert.True(WaitFor(() => State(game) == "MenuMain"), "Escape did not leave the game");
                // The first press must not also count as a press in the menu that follows.
                Assert.False(player.RunEnded(500), "the press that left the game also quit");
                AssertMenuWithBoardsReset(game);
                player.Press("Escape");
                Assert.True(player.RunEnded(), "Escape in the menu did not quit");
            });
        }
    }
}
