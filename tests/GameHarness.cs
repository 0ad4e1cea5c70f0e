using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using PuzzleSlide;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PuzzleSlide.Tests
{
    /// <summary>
    /// Starts Game1 as Program does, under the X display the test command opens, and reads its
    /// private fields by reflection. Several games run one after another in one process, so each
    /// run undoes what MonoGame leaves behind in its statics.
    /// </summary>
    static class GameHarness
    {
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        public static object Get(Game1 game, string name) => typeof(Game1).GetField(name, Any).GetValue(game);
        public static void Set(Game1 game, string name, object value) => typeof(Game1).GetField(name, Any).SetValue(game, value);
        public static object Call(Game1 game, string name, params object[] args) => typeof(Game1).GetMethod(name, Any).Invoke(game, args);
        public static string State(Game1 game) => Get(game, "gameStateWindow").ToString();
        public static PuzzleData Puzzle(Game1 game, int puzzle = 0) => ((PuzzleData[])Get(game, "myPuzzle"))[puzzle];
        public static Vector2[,] Board(Game1 game, int puzzle = 0) => Puzzle(game, puzzle).imageArray;
        public static MenuData[] Menu(Game1 game, string name) => (MenuData[])Get(game, name);

        public static bool WaitFor(Func<bool> condition, int timeoutMs = 10000)
        {
            var clock = Stopwatch.StartNew();
            while (!condition())
            {
                if (clock.ElapsedMilliseconds > timeoutMs)
                {
                    return false;
                }
                Thread.Sleep(10);
            }
            return true;
        }

        /// <summary>
        /// Runs the game loop on this thread while script drives the window from a background task,
        /// then ends the game if the script did not.
        /// </summary>
        public static void Run(Action<Game1, Player> script)
        {
            Game1 game = Create();
            var runEnded = new ManualResetEventSlim();
            Task driver = Task.Run(() =>
            {
                try
                {
                    Assert.True(WaitFor(() => (int)Get(game, "numPuzzles") > 0), "LoadContent did not run");
                    script(game, new Player(game, runEnded));
                }
                finally
                {
                    game.Exit();
                }
            });
            game.Run();
            runEnded.Set();
            ((IAsyncResult)driver).AsyncWaitHandle.WaitOne();
            Dispose(game);
            driver.GetAwaiter().GetResult();
        }

        /// <summary>Initializes and loads the game with one frame, for calling its rules directly.</summary>
        public static void Loaded(Action<Game1> body)
        {
            Game1 game = Create();
            try
            {
                game.RunOneFrame();
                body(game);
            }
            finally
            {
                Dispose(game);
            }
        }

        static Game1 Create()
        {
            typeof(Game).Assembly.GetType("Microsoft.Xna.Framework.Threading").GetField("_mainThreadId", Any)
                .SetValue(null, Environment.CurrentManagedThreadId);
            return new Game1();
        }

        static void Dispose(Game1 game)
        {
            ((GraphicsDeviceManager)Get(game, "graphics")).Dispose();
            typeof(GraphicsDevice).GetMethod("DisposeContexts", Any).Invoke(null, null);
            game.Dispose();
            FieldInfo soundState = typeof(SoundEffect).GetField("_systemState", Any);
            soundState.SetValue(null, Enum.ToObject(soundState.FieldType, 0));
        }
    }

    /// <summary>Real pointer and key input to the game's X window through xdotool.</summary>
    sealed class Player
    {
        readonly Game1 game;
        readonly ManualResetEventSlim runEnded;
        readonly string window;

        public Player(Game1 game, ManualResetEventSlim runEnded)
        {
            this.game = game;
            this.runEnded = runEnded;
            string found = "";
            // Finding the window by title also shows that SDL opened a real X11 window and did not
            // fall back to its offscreen driver.
            GameHarness.WaitFor(() => (found = Xdo("search --pid " + Environment.ProcessId + " --name \"^PuzzleSlide game$\"").Trim()) != "");
            Assert.False(found == "", "no X window titled \"PuzzleSlide game\"");
            window = found.Split('\n')[0];
            // Clicks are taken 200 ms after the last one, counted from the start of the game.
            Thread.Sleep(300);
        }

        public bool RunEnded(int timeoutMs = 5000) => runEnded.Wait(timeoutMs);

        public void MoveTo(int x, int y)
        {
            string[] win = Xdo("getwindowgeometry --shell " + window).Split('\n');
            string[] mouse = Xdo("getmouselocation --shell").Split('\n');
            int dx = Field(win, "X") + x - Field(mouse, "X");
            int dy = Field(win, "Y") + y - Field(mouse, "Y");
            Xdo("mousemove_relative -- " + dx + " " + dy);
            Thread.Sleep(100);
        }

        /// <summary>Holds the left button until the game has taken the click, then lets go.</summary>
        public void Click(int x, int y)
        {
            MoveTo(x, y);
            object before = GameHarness.Get(game, "lastMouseTimeClick");
            Xdo("mousedown 1");
            bool taken = GameHarness.WaitFor(() => !GameHarness.Get(game, "lastMouseTimeClick").Equals(before) || runEnded.IsSet, 5000);
            Xdo("mouseup 1");
            Assert.True(taken, "click at " + x + "," + y + " was not taken");
        }

        public void Press(string key)
        {
            Xdo("windowfocus " + window);
            Xdo("keydown " + key + " sleep 0.1 keyup " + key);
        }

        static int Field(string[] lines, string name)
        {
            foreach (string line in lines)
            {
                if (line.StartsWith(name + "="))
                {
                    return int.Parse(line.Substring(name.Length + 1));
                }
            }
            throw new InvalidOperationException("xdotool gave no " + name);
        }

        static string Xdo(string args)
        {
            using (Process xdotool = Process.Start(new ProcessStartInfo("xdotool", args) { RedirectStandardOutput = true }))
            {
                string output = xdotool.StandardOutput.ReadToEnd();
                xdotool.WaitForExit();
                return output;
            }
        }
    }
}
