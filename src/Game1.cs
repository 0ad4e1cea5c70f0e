/*
 * Runs a sliding-tile picture puzzle in a 700 by 700 window. The player picks one of 22 pictures
 * and a grid of 3, 4 or 5 per side from a menu; the board then drops its bottom-right tile and is
 * shuffled by a burst of fast random slides, and the player slides rows or columns of tiles into
 * the empty cell until the picture is whole again. Update works as a state machine over
 * gameStateWindow: it calls the keyboard and mouse handlers and, in the Slide and Scramble states,
 * animates a move and then commits it with SwitchSquares once its time is up. Each puzzle keeps an
 * imageArray that maps every board cell to the picture tile drawn there, with (-1, -1) for the
 * empty cell, and blackSquare tracks where that empty cell is. Hovering marks the tiles a click
 * would move, and after each player move CheckPuzzleSolved decides whether to show the finished
 * picture for five seconds before going back to the menu.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace PuzzleSlide
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game1: Game
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        /// <summary>
        /// Same device object as graphics.GraphicsDevice; LoadContent reads the back buffer size
        /// from it.
        /// </summary>
        GraphicsDevice device;

        #region Windows and Screen data

        /// <summary>
        /// Back buffer size read in LoadContent, 700 by 700 after Initialize; SetMainMenu places
        /// the buttons from it, so it must be set before that call.
        /// </summary>
        private int screenWidth;
        private int screenHeight;
        #endregion

        #region Menu main window
        private Texture2D menuStart;
        /// <summary>
        /// Cell size of one button in the CircleMenu sprite sheet. Buttons are drawn at
        /// mainMenuScreenWidth by mainMenuScreenHeight, so each 200 pixel cell is scaled down to
        /// 100.
        /// </summary>
        private int mainMenuPictureWidth = 200;
        private int mainMenuPictureHeight = 200;
        private int mainMenuScreenWidth = 100;
        private int mainMenuScreenHeight = 100;
        /// <summary>
        /// Number of entries in mainMenu; the update and draw loops run to this count, so it must
        /// match the array SetMainMenu builds.
        /// </summary>
        private int mainMenuItems = 2;

        private Texture2D menuRadio;
        /// <summary>
        /// Radio button sheet cells are 200 by 50 and are drawn at the same size; each row holds
        /// four columns (off, off and hovered, on, on and hovered).
        /// </summary>
        private int radioMenuPictureWidth = 200;
        private int radioMenuPictureHeight = 50;
        private int radioMenuScreenWidth = 200;
        private int radioMenuScreenHeight = 50;
        /// <summary>
        /// One radio item per grid size; the selected index plus 3 becomes the side length, so
        /// three items cover sides 3 to 5.
        /// </summary>
        private int radioMenuItems = 3;

        private Texture2D menuCheck;
        /// <summary>
        /// Check box sheet uses the same four-column layout as the radio buttons.
        /// </summary>
        private int checkBoxPictureWidth = 200;
        private int checkBoxPictureHeight = 50;
        private int checkBoxScreenWidth = 200;
        private int checkBoxScreenHeight = 50;
        /// <summary>
        /// Two check boxes: index 0 switches sound and music, index 1 switches the tile numbers,
        /// and other code reads them by these indexes.
        /// </summary>
        private int checkBoxItems = 2;

        /// <summary>
        /// Frame drawn over each unmarked tile; kvadratObroba2 is drawn over each tile marked to
        /// move, so the tiles a click would move stand out.
        /// </summary>
        private Texture2D kvadratObroba;
        private Texture2D kvadratObroba2;

        /// <summary>
        /// Logo shown at the top of the menu screen.
        /// </summary>
        private Texture2D picturePuzzle;
        
        /// <summary>
        /// Current screen state. Update and Draw branch on it, and SetUpPuzzlesScreenDimensions
        /// reads it to pick a layout.
        /// </summary>
        private GameStateWindow gameStateWindow;
        private MenuData[] mainMenu;
        private MenuData[] radioMenu;
        private MenuData[] checkBoxMenu;
        
        private SoundEffect menuGlasba;
        private SoundEffectInstance menuGlasbaInstance;

        private SoundEffect soundClick;
        private SoundEffectInstance soundClickInstance;

        private SoundEffect soundMouseOver;
        private SoundEffectInstance soundMouseOverInstance;

        private SoundEffect soundSlide;
        private SoundEffectInstance soundSlideInstance;

        #endregion

        #region Puzzle Window
        /// <summary>
        /// Pool of 50 slots, of which SetUpPuzzles fills the first numPuzzles; each slot holds the
        /// tile map, the move marks, the picture and the screen rectangle for one puzzle.
        /// </summary>
        private PuzzleData[] myPuzzle;

        /// <summary>
        /// Index of the puzzle on show, kept between 0 and numPuzzles - 1 by PuzzleChange.
        /// </summary>
        private int currentPuzzle;
        private int numPuzzles;
        /// <summary>
        /// Side length every puzzle's arrays are allocated with, so puzzleXdim and puzzleYdim must
        /// not exceed it; the radio buttons reach at most 5.
        /// </summary>
        private int maxPuzzleDim = 5;//- max is 5 x 5 puzzle
        /// <summary>
        /// Grid size in play. Only the first puzzleXdim by puzzleYdim cells of each array take part
        /// in drawing, input and the solved test.
        /// </summary>
        private int puzzleXdim = 3;  //- default is 3 x 3 puzzle
        private int puzzleYdim = 3;

        /// <summary>
        /// Board cell of the empty square. It stays at (-1, -1) until Play is first clicked, which
        /// puts it at the bottom-right cell.
        /// </summary>
        private Vector2 blackSquare = new Vector2(-1, -1); 
        /// <summary>
        /// Cell the empty square moves to when the pending slide is committed. SetMarkedToMove sets
        /// it only when the target shares a row or column with blackSquare.
        /// </summary>
        private Vector2 blackSquareNew = new Vector2(-1, -1); 

        /// <summary>
        /// For a move, one component is 0 and the other is +1 or -1, giving the direction the
        /// marked tiles travel on screen. (-1, 0) is a valid left move, so the no-move test has to
        /// look at both components.
        /// </summary>
        private Vector2 moveDirection = new Vector2(-1, -1);//- Vector x,y = -1,-1 => no move no touch



        #endregion

        #region Control mouse
        /// <summary>
        /// Duration of the slide being animated; it switches between slideTimeMSPlay for player
        /// moves and slideTimeMSScramble while shuffling.
        /// </summary>
        private float slideTimeMS = 200;
        private float slideTimeMSPlay = 200;
        private float slideTimeMSScramble = 70;

        /// <summary>
        /// Game time in milliseconds of the last accepted click; both mouse handlers ignore presses
        /// within 200 ms of it.
        /// </summary>
        private float lastMouseTimeClick;
        /// <summary>
        /// Keyboard state from the previous ProcessKeyboard call, used to tell a fresh Escape press
        /// from a held one.
        /// </summary>
        private KeyboardState lastKeyboardState;
        #endregion

        #region Font
        private SpriteFont font;
        private SpriteFont font2;
        #endregion

        #region Debug
        /// <summary>
        /// When true, ProcessMousePuzzle records the clicked cell in the two strings and DrawPuzzle
        /// shows the scramble counters.
        /// </summary>
        private bool _debug = false;
        private string xDebugStr;
        private string yDebugStr;
        #endregion

        #region Slide
        /// <summary>
        /// Game time when the current slide began; Update measures the animation against it.
        /// </summary>
        private float slideStartTime;
        /// <summary>
        /// Pixel offset added to the marked tiles while they slide; Update sets it back to 0 after
        /// each commit.
        /// </summary>
        private float slideXtmp;
        private float slideYtmp;
        #endregion

        #region Scramble
        /// <summary>
        /// Axis of the next random scramble move: true moves tiles along the blank's row, false
        /// along its column. RandomMarkedToMove flips it after every move.
        /// </summary>
        private bool randomX = true;
        /// <summary>
        /// Scramble move counter: above 0 while a scramble runs, 0 otherwise, and also 0 before the
        /// first game.
        /// </summary>
        private int scrambleMoves;
        /// <summary>
        /// Number of random moves per scramble. The radio buttons set it to side squared plus 20,
        /// and 29 matches the default 3 by 3 grid.
        /// </summary>
        private int scrambleMovesMax = 29;
        /// <summary>
        /// Shared generator for the scramble moves.
        /// </summary>
        Random randomizer = new Random();
        #endregion

        #region Puzzle solved
        /// <summary>
        /// Game time when the puzzle was found solved; Update returns to the menu 5000 ms later.
        /// </summary>
        private float puzzleSolvedMS;
        #endregion

        /// <summary>
        /// Creates the graphics manager, which Initialize then uses to size the back buffer, and
        /// points content loading at the Content folder.
        /// </summary>
        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";              
        }

        /// <summary>
        /// Fixes a 700 by 700 windowed back buffer; SetUpPuzzles, SetUpPuzzlesScreenDimensions and
        /// SetMainMenu derive their coordinates from this size.
        /// </summary>
        protected override void Initialize()
        {
            graphics.PreferredBackBufferWidth = 700;
            graphics.PreferredBackBufferHeight = 700;
            graphics.GraphicsDevice.Clear(Color.Black);
            graphics.IsFullScreen = false;
            graphics.ApplyChanges();                        // do not forget to add this, or the resolution won't change
            Window.Title = "PuzzleSlide game";
            IsMouseVisible = true;
            base.Initialize();
        }

        #region Set up puzzle array
        /// <summary>
        /// Puts puzzle pozPuzzle back in solved order, with cell (x, y) showing tile (x, y), and
        /// clears every move mark. It covers the full 5 by 5 array rather than the current grid, so
        /// a later change of size still finds a solved board, and it also restores the tile that
        /// was removed to make the empty cell.
        /// </summary>
        private void SetPuzzleArray(int pozPuzzle)
        {
            for (int x = 0; x < maxPuzzleDim; x++)
            { 
                for (int y = 0; y <maxPuzzleDim; y++)
                {
                    myPuzzle[pozPuzzle].imageArray[x, y] = new Vector2(x, y);
                    myPuzzle[pozPuzzle].markedToMoveArray[x, y] = false;
                }
            }
        }
        /// <summary>
        /// Clears the move marks of the current puzzle only, across the full 5 by 5 array. Callers
        /// run it before marking a new move because SetMarkedToMove only ever sets marks.
        /// </summary>
        private void ClearMarkedToMove()
        {
            for (int x = 0; x < maxPuzzleDim; x++)
            {
                for (int y = 0; y < maxPuzzleDim; y++)
                {                    
                    myPuzzle[currentPuzzle].markedToMoveArray[x, y] = false;
                }
            }
        }
        /// <summary>
        /// Loads the puzzles into the first slots of myPuzzle, each with its own 5 by 5 arrays and
        /// picture, then solves each board with SetPuzzleArray. Adding a puzzle means another block
        /// with the next index before numPuzzles is set.
        /// </summary>
        private void SetUpPuzzles()
        {
            int i;

            // Only the slots filled below are ever indexed, since currentPuzzle stays under
            // numPuzzles.
            myPuzzle = new PuzzleData[50];
           
            i = 0;
            myPuzzle[i].imageArray = new Vector2[maxPuzzleDim, maxPuzzleDim];
            myPuzzle[i].markedToMoveArray = new bool[maxPuzzleDim, maxPuzzleDim];
            myPuzzle[i].puzzleTexture = Content.Load<Texture2D>("P01");
            // Start values only; SetUpPuzzlesScreenDimensions overwrites the screen rectangle
            // whenever it applies a layout.
            myPuzzle[i].screenStartX = 100;            
            myPuzzle[i].screenStartY = 100;
            myPuzzle[i].screenEndX = graphics.PreferredBackBufferWidth - 100; 
            myPuzzle[i].screenEndY = graphics.PreferredBackBufferWidth - 100;            
            SetPuzzleArray(i);


            i = 1;
            myPuzzle[i].imageArray = new Vector2[maxPuzzleDim, maxPuzzleDim];
            myPuzzle[i].markedToMoveArray = new bool[maxPuzzleDim, maxPuzzleDim];
            myPuzzle[i].puzzleTexture = Content.Load<Texture2D>("P02");
            myPuzzle[i].screenStartX = 100;
            myPuzzle[i].screenStartY = 100;
            myPuzzle[i].screenEndX = graphics.PreferredBackBufferWidth - 100;
            myPuzzle[i].screenEndY = graphics.PreferredBackBufferWidth - 100;                        
            SetPuzzleArray(i);

            i = 2;
            myPuzzle[i].imageArray = new Vector2[maxPuzzleDim, maxPuzzleDim];            
            myPuzzle[i].markedToMoveArray = new bool[maxPuzzleDim, maxPuzzleDim];
            myPuzzle[i].puzzleTexture = Content.Load<Texture2D>("P03");
            myPuzzle[i].screenStartX = 100;
            myPuzzle[i].screenStartY = 100;
            myPuzzle[i].screenEndX = graphics.PreferredBackBufferWidth - 100;
            myPuzzle[i].screenEndY = graphics.PreferredBackBufferWidth - 100;                        
            SetPuzzleArray(i);
            
            i = 3;
            myPuzzle[i].imageArray = new Vector2[maxPuzzleDim, maxPuzzleDim];
            myPuzzle[i].markedToMoveArray = new bool[maxPuzzleDim, maxPuzzleDim];
            myPuzzle[i].puzzleTexture = Content.Load<Texture2D>("P04");
            myPuzzle[i].screenStartX = 100;
            myPuzzle[i].screenStartY = 100;
            myPuzzle[i].screenEndX = graphics.PreferredBackBufferWidth - 100;
            myPuzzle[i].screenEndY = graphics.PreferredBackBufferWidth - 100;
            SetPuzzleArray(i);

            i = 4;
            myPuzzle[i].imageArray = new Vector2[maxPuzzleDim, maxPuzzleDim];
            myPuzzle[i].markedToMoveArray = new bool[maxPuzzleDim, maxPuzzleDim];
            myPuzzle[i].puzzleTexture = Content.Load<Texture2D>("P05");
            myPuzzle[i].screenStartX = 100;
            myPuzzle[i].screenStartY = 100;
            myPuzzle[i].screenEndX = graphics.PreferredBackBufferWidth - 100;
            myPuzzle[i].screenEndY = graphics.PreferredBackBufferWidth - 100;
            SetPuzzleArray(i);

            i = 5;
            myPuzzle[i].imageArray = new Vector2[maxPuzzleDim, maxPuzzleDim];
            myPuzzle[i].markedToMoveArray = new bool[maxPuzzleDim, maxPuzzleDim];
            myPuzzle[i].puzzleTexture = Content.Load<Texture2D>("P06");
            myPuzzle[i].screenStartX = 100;
            myPuzzle[i].screenStartY = 100;
            myPuzzle[i].screenEndX = graphics.PreferredBackBufferWidth - 100;
            myPuzzle[i].screenEndY = graphics.PreferredBackBufferWidth - 100;
            SetPuzzleArray(i);

            i = 6;
            myPuzzle[i].imageArray = new Vector2[maxPuzzleDim, maxPuzzleDim];
            myPuzzle[i].markedToMoveArray = new bool[maxPuzzleDim, maxPuzzleDim];
            myPuzzle[i].puzzleTexture = Content.Load<Texture2D>("P07");
            myPuzzle[i].screenStartX = 100;
            myPuzzle[i].screenStartY = 100;
            myPuzzle[i].screenEndX = graphics.PreferredBackBufferWidth - 100;
            myPuzzle[i].screenEndY = graphics.PreferredBackBufferWidth - 100;
            SetPuzzleArray(i);

            i = 7;
            myPuzzle[i].imageArray = new Vector2[maxPuzzleDim, maxPuzzleDim];
            myPuzzle[i].markedToMoveArray = new bool[maxPuzzleDim, maxPuzzleDim];
            myPuzzle[i].puzzleTexture = Content.Load<Texture2D>("P08");
            myPuzzle[i].screenStartX = 100;
            myPuzzle[i].screenStartY = 100;
            myPuzzle[i].screenEndX = graphics.PreferredBackBufferWidth - 100;
            myPuzzle[i].screenEndY = graphics.PreferredBackBufferWidth - 100;
            SetPuzzleArray(i);

            i = 8;
            myPuzzle[i].imageArray = new Vector2[maxPuzzleDim, maxPuzzleDim];
            myPuzzle[i].markedToMoveArray = new bool[maxPuzzleDim, maxPuzzleDim];
            myPuzzle[i].puzzleTexture = Content.Load<Texture2D>("P09");
            myPuzzle[i].screenStartX = 100;
            myPuzzle[i].screenStartY = 100;
            myPuzzle[i].screenEndX = graphics.PreferredBackBufferWidth - 100;
            myPuzzle[i].screenEndY = graphics.PreferredBackBufferWidth - 100;
            SetPuzzleArray(i);

            i = 9;
            myPuzzle[i].imageArray = new Vector2[maxPuzzleDim, maxPuzzleDim];
            myPuzzle[i].markedToMoveArray = new bool[maxPuzzleDim, maxPuzzleDim];
            myPuzzle[i].puzzleTexture = Content.Load<Texture2D>("P10");
            myPuzzle[i].screenStartX = 100;
            myPuzzle[i].screenStartY = 100;
            myPuzzle[i].screenEndX = graphics.PreferredBackBufferWidth - 100;
            myPuzzle[i].screenEndY = graphics.PreferredBackBufferWidth - 100;
            SetPuzzleArray(i);

            i = 10;
            myPuzzle[i].imageArray = new Vector2[maxPuzzleDim, maxPuzzleDim];
            myPuzzle[i].markedToMoveArray = new bool[maxPuzzleDim, maxPuzzleDim];
            myPuzzle[i].puzzleTexture = Content.Load<Texture2D>("P11");
            myPuzzle[i].screenStartX = 100;
            myPuzzle[i].screenStartY = 100;
            myPuzzle[i].screenEndX = graphics.PreferredBackBufferWidth - 100;
            myPuzzle[i].screenEndY = graphics.PreferredBackBufferWidth - 100;
            SetPuzzleArray(i);
            
            i = 11;
            myPuzzle[i].imageArray = new Vector2[maxPuzzleDim, maxPuzzleDim];
            myPuzzle[i].markedToMoveArray = new bool[maxPuzzleDim, maxPuzzleDim];
            myPuzzle[i].puzzleTexture = Content.Load<Texture2D>("P12");
            myPuzzle[i].screenStartX = 100;
            myPuzzle[i].screenStartY = 100;
            myPuzzle[i].screenEndX = graphics.PreferredBackBufferWidth - 100;
            myPuzzle[i].screenEndY = graphics.PreferredBackBufferWidth - 100;
            SetPuzzleArray(i);

            i = 12;
            myPuzzle[i].imageArray = new Vector2[maxPuzzleDim, maxPuzzleDim];
            myPuzzle[i].markedToMoveArray = new bool[maxPuzzleDim, maxPuzzleDim];
            myPuzzle[i].puzzleTexture = Content.Load<Texture2D>("P13");
            myPuzzle[i].screenStartX = 100;
            myPuzzle[i].screenStartY = 100;
            myPuzzle[i].screenEndX = graphics.PreferredBackBufferWidth - 100;
            myPuzzle[i].screenEndY = graphics.PreferredBackBufferWidth - 100;
            SetPuzzleArray(i);

            i = 13;
            myPuzzle[i].imageArray = new Vector2[maxPuzzleDim, maxPuzzleDim];
            myPuzzle[i].markedToMoveArray = new bool[maxPuzzleDim, maxPuzzleDim];
            myPuzzle[i].puzzleTexture = Content.Load<Texture2D>("P14");
            myPuzzle[i].screenStartX = 100;
            myPuzzle[i].screenStartY = 100;
            myPuzzle[i].screenEndX = graphics.PreferredBackBufferWidth - 100;
            myPuzzle[i].screenEndY = graphics.PreferredBackBufferWidth - 100;
            SetPuzzleArray(i);

            i = 14;
            myPuzzle[i].imageArray = new Vector2[maxPuzzleDim, maxPuzzleDim];
            myPuzzle[i].markedToMoveArray = new bool[maxPuzzleDim, maxPuzzleDim];
            myPuzzle[i].puzzleTexture = Content.Load<Texture2D>("P15");
            myPuzzle[i].screenStartX = 100;
            myPuzzle[i].screenStartY = 100;
            myPuzzle[i].screenEndX = graphics.PreferredBackBufferWidth - 100;
            myPuzzle[i].screenEndY = graphics.PreferredBackBufferWidth - 100;
            SetPuzzleArray(i);

            i = 15;
            myPuzzle[i].imageArray = new Vector2[maxPuzzleDim, maxPuzzleDim];
            myPuzzle[i].markedToMoveArray = new bool[maxPuzzleDim, maxPuzzleDim];
            myPuzzle[i].puzzleTexture = Content.Load<Texture2D>("P16");
            myPuzzle[i].screenStartX = 100;
            myPuzzle[i].screenStartY = 100;
            myPuzzle[i].screenEndX = graphics.PreferredBackBufferWidth - 100;
            myPuzzle[i].screenEndY = graphics.PreferredBackBufferWidth - 100;
            SetPuzzleArray(i);

            i = 16;
            myPuzzle[i].imageArray = new Vector2[maxPuzzleDim, maxPuzzleDim];
            myPuzzle[i].markedToMoveArray = new bool[maxPuzzleDim, maxPuzzleDim];
            myPuzzle[i].puzzleTexture = Content.Load<Texture2D>("P17");
            myPuzzle[i].screenStartX = 100;
            myPuzzle[i].screenStartY = 100;
            myPuzzle[i].screenEndX = graphics.PreferredBackBufferWidth - 100;
            myPuzzle[i].screenEndY = graphics.PreferredBackBufferWidth - 100;    
            SetPuzzleArray(i);

            i = 17;
            myPuzzle[i].imageArray = new Vector2[maxPuzzleDim, maxPuzzleDim];
            myPuzzle[i].markedToMoveArray = new bool[maxPuzzleDim, maxPuzzleDim];
            myPuzzle[i].puzzleTexture = Content.Load<Texture2D>("P18");
            myPuzzle[i].screenStartX = 100;
            myPuzzle[i].screenStartY = 100;
            myPuzzle[i].screenEndX = graphics.PreferredBackBufferWidth - 100;
            myPuzzle[i].screenEndY = graphics.PreferredBackBufferWidth - 100;
            SetPuzzleArray(i);

            i = 18;
            myPuzzle[i].imageArray = new Vector2[maxPuzzleDim, maxPuzzleDim];
            myPuzzle[i].markedToMoveArray = new bool[maxPuzzleDim, maxPuzzleDim];
            myPuzzle[i].puzzleTexture = Content.Load<Texture2D>("P19");
            myPuzzle[i].screenStartX = 100;
            myPuzzle[i].screenStartY = 100;
            myPuzzle[i].screenEndX = graphics.PreferredBackBufferWidth - 100;
            myPuzzle[i].screenEndY = graphics.PreferredBackBufferWidth - 100;
            SetPuzzleArray(i);

            i = 19;
            myPuzzle[i].imageArray = new Vector2[maxPuzzleDim, maxPuzzleDim];
            myPuzzle[i].markedToMoveArray = new bool[maxPuzzleDim, maxPuzzleDim];
            myPuzzle[i].puzzleTexture = Content.Load<Texture2D>("P20");
            myPuzzle[i].screenStartX = 100;
            myPuzzle[i].screenStartY = 100;
            myPuzzle[i].screenEndX = graphics.PreferredBackBufferWidth - 100;
            myPuzzle[i].screenEndY = graphics.PreferredBackBufferWidth - 100;
            SetPuzzleArray(i);

            i = 20;
            myPuzzle[i].imageArray = new Vector2[maxPuzzleDim, maxPuzzleDim];
            myPuzzle[i].markedToMoveArray = new bool[maxPuzzleDim, maxPuzzleDim];
            myPuzzle[i].puzzleTexture = Content.Load<Texture2D>("P21");
            myPuzzle[i].screenStartX = 100;
            myPuzzle[i].screenStartY = 100;
            myPuzzle[i].screenEndX = graphics.PreferredBackBufferWidth - 100;
            myPuzzle[i].screenEndY = graphics.PreferredBackBufferWidth - 100;
            SetPuzzleArray(i);

            i = 21;
            myPuzzle[i].imageArray = new Vector2[maxPuzzleDim, maxPuzzleDim];
            myPuzzle[i].markedToMoveArray = new bool[maxPuzzleDim, maxPuzzleDim];
            myPuzzle[i].puzzleTexture = Content.Load<Texture2D>("P22");
            myPuzzle[i].screenStartX = 100;
            myPuzzle[i].screenStartY = 100;
            myPuzzle[i].screenEndX = graphics.PreferredBackBufferWidth - 100;
            myPuzzle[i].screenEndY = graphics.PreferredBackBufferWidth - 100;
            SetPuzzleArray(i);            

            // i is 21 after the last block, so numPuzzles is 22.
            numPuzzles = i + 1;
        }
        /// <summary>
        /// Applies the screen rectangle for the current state to every loaded puzzle. In Play or
        /// Scramble the board fills (20, 20) to (600, 600). On the main menu it shrinks to (20,
        /// 200) to (450, 600) to leave room for the buttons, and each board is reset to solved,
        /// which discards any game in progress. Other states keep the last rectangle, so callers
        /// must set gameStateWindow first.
        /// </summary>
        private void SetUpPuzzlesScreenDimensions()
        { 
           
            for (int i = 0; i < numPuzzles; i++)
            {
                if (gameStateWindow == GameStateWindow.Play || gameStateWindow == GameStateWindow.Scramble)
                {
                    myPuzzle[i].screenStartX = 20;
                    myPuzzle[i].screenStartY = 20;
                    myPuzzle[i].screenEndX = graphics.PreferredBackBufferWidth- 100;
                    myPuzzle[i].screenEndY = graphics.PreferredBackBufferWidth- 100;
                    mainMenuScreenWidth = 100;
                    mainMenuScreenHeight = 100;
                }
                else if (gameStateWindow == GameStateWindow.MenuMain)
                {
                    myPuzzle[i].screenStartX = 20;
                    myPuzzle[i].screenStartY = 200;
                    myPuzzle[i].screenEndX = graphics.PreferredBackBufferWidth - 250;
                    myPuzzle[i].screenEndY = graphics.PreferredBackBufferWidth - 100;
                    mainMenuScreenWidth = 100;
                    mainMenuScreenHeight = 100;

                    SetPuzzleArray(i);
                }
            }
        }
        /// <summary>
        /// Declares puzzle pozPuzzle solved when the empty cell is back in the bottom-right corner
        /// and every other cell in the current grid holds its own tile. On success it puts the
        /// missing tile back into the corner, switches to Solved and records the time. For a 3 by 3
        /// grid the loops test the 8 cells other than (2, 2).
        /// </summary>
        private void CheckPuzzleSolved(int pozPuzzle, GameTime gameTime)
        {
            int solved = 0;
            // The board counts as solved only with the empty cell where the game removed the tile;
            // otherwise the cell scan is skipped.
            if (blackSquare.X == puzzleXdim - 1 && blackSquare.Y == puzzleYdim - 1)
            {
                solved = 1;
                for (int x= 0; x< puzzleXdim; x++)
                {
                    for (int y=0; y <puzzleYdim; y++)
                    {
                        // Skips the empty corner, whose entry is (-1, -1) during play.
                        if (x != puzzleXdim - 1 || y != puzzleYdim - 1)
                        {
                            if (x != (int)myPuzzle[pozPuzzle].imageArray[x, y].X || y != (int)myPuzzle[pozPuzzle].imageArray[x, y].Y)
                            {
                                solved = 0;
                            }
                        }
                    }                    
                }
            }
            if (solved == 1)
            {
                // Restores the removed tile so the Solved screen shows the whole picture, drawn
                // without frames or numbers.
                myPuzzle[pozPuzzle].imageArray[puzzleXdim - 1, puzzleYdim - 1] = new Vector2(puzzleXdim - 1, puzzleYdim - 1);
                gameStateWindow = GameStateWindow.Solved;
                puzzleSolvedMS = (float) gameTime.TotalGameTime.TotalMilliseconds;
            }
        }
        /// <summary>
        /// Starts a shuffle: scrambleMoves at 1 marks a scramble in progress, slides speed up to 70
        /// ms, and the first random move is marked so that Update can commit it.
        /// </summary>
        private void InitScrambleData()
        {
            scrambleMoves = 1;    
            slideTimeMS = slideTimeMSScramble;
            RandomMarkedToMove();
        }
        /// <summary>
        /// Picks a random cell in the blank's row or column, alternating by randomX, and marks the
        /// tiles between it and the blank to slide, as a player click would. Next(n) returns 0 to n
        /// - 1; the loop draws again until the cell differs from the blank, which ends because the
        /// grid is at least 3 wide. Because consecutive moves use different axes, no move directly
        /// undoes the one before it.
        /// </summary>
        private void RandomMarkedToMove()
        {
            Vector2 arrPosition = new Vector2(-1, -1);
            int x = 0;
            int y = 0;
            if (randomX == true)
            {               
                // Row move: the row is the blank's, and only the column is random.
                y = (int)blackSquare.Y;
                x = randomizer.Next(puzzleXdim);
                while (x == (int)blackSquare.X)
                {
                    x = randomizer.Next(puzzleXdim);
                }                
            }
            else
            {               
                x = (int)blackSquare.X;
                y = randomizer.Next(puzzleYdim);
                while (y == (int)blackSquare.Y)
                {
                    y = randomizer.Next(puzzleYdim);
                }
            }
            arrPosition.X = x;
            arrPosition.Y = y;
            SetMarkedToMove(arrPosition);
            randomX = !randomX;
        }
        /// <summary>
        /// Turns a board cell into a pending move. It clears the move first. Then, if the cell is
        /// on the board, differs from the blank and shares its column or row, it records the cell
        /// as blackSquareNew, sets moveDirection toward the blank and marks every tile from the
        /// blank's neighbour up to the cell. Example: blank (2, 2) and cell (2, 0) give direction
        /// (0, 1) and mark (2, 0) and (2, 1), which slide down one row. A diagonal cell leaves no
        /// move and no marks.
        /// </summary>
        private void SetMarkedToMove(Vector2 arrPosition)
        {
            moveDirection.X = -1;
            moveDirection.Y = -1;

            int x = (int)arrPosition.X;
            int y = (int)arrPosition.Y;

            // ScreenToArrPosition returns (-1, -1) for points off the board, which stops here with
            // no move.
            if (x>-1 && y>-1)
            { 
                if ((int)blackSquare.X != x || (int)blackSquare.Y != y)
                {                 
                    // Same column, so tiles move vertically. If the cell is below the blank, the
                    // tiles from the blank's neighbour down to the cell shift up (direction Y -1).
                    if ((int)blackSquare.X == x)
                    { 
                        this.blackSquareNew = arrPosition;
                        if ((int)blackSquare.Y < y)
                        {
                            moveDirection.X = 0;
                            moveDirection.Y = -1;
                            for (int j = (int)blackSquare.Y + 1; j <= y; j++)
                            {
                                myPuzzle[currentPuzzle].markedToMoveArray[x, j] = true;
                            }
                        }
                        else
                        {
                            // Cell above the blank: the tiles from the cell down to just above the
                            // blank shift down.
                            moveDirection.X = 0;
                            moveDirection.Y = 1;
                            for (int j = y; j < (int)blackSquare.Y; j++)
                            {
                                myPuzzle[currentPuzzle].markedToMoveArray[x, j] = true;
                            }
                        }
                    }
                    else if ((int)blackSquare.Y == y)
                    {
                        // Same row: the same rule along X, where -1 moves the tiles left and 1
                        // moves them right.
                        this.blackSquareNew = arrPosition;
                        if ((int)blackSquare.X < x)
                        {
                            moveDirection.X = -1;
                            moveDirection.Y = 0;
                            for (int i = (int)blackSquare.X + 1; i <= x; i++)
                            {
                                myPuzzle[currentPuzzle].markedToMoveArray[i, y] = true;
                            }
                        }
                        else
                        {
                            moveDirection.X = 1;
                            moveDirection.Y = 0;
                            for (int i = x; i < (int)blackSquare.X; i++)
                            {
                                myPuzzle[currentPuzzle].markedToMoveArray[i, y] = true;
                            }
                        }
                    }
                }
            }     
        }

        #endregion

        #region Swap

        /// <summary>
        /// Exchanges the tile entries of two cells of the current puzzle.
        /// </summary>
        private void PuzzleSwap (int x1, int y1, int x2, int y2)
        {
            Vector2 v = myPuzzle[currentPuzzle].imageArray[x1, y1];
            myPuzzle[currentPuzzle].imageArray[x1, y1] = myPuzzle[currentPuzzle].imageArray[x2, y2];
            myPuzzle[currentPuzzle].imageArray[x2, y2] = v;
        }
        /// <summary>
        /// Commits a slide by walking the empty cell from sqBlack to sqBlackNew one neighbour at a
        /// time, so each tile in between moves one step toward the old blank. Both cells must share
        /// a row or column, as SetMarkedToMove ensures for blackSquareNew. Example: blank (2, 2) to
        /// (2, 0) swaps (2, 2) with (2, 1), then (2, 1) with (2, 0), leaving the blank at (2, 0).
        /// Equal cells change nothing, and blackSquare is updated only when a move happens.
        /// </summary>
        private void SwitchSquares(Vector2 sqBlack, Vector2 sqBlackNew)
        {
            if (sqBlack.X != sqBlackNew.X || sqBlack.Y != sqBlackNew.Y)
            {
                if (sqBlack.X == sqBlackNew.X)
                {
                    if (sqBlack.Y < sqBlackNew.Y) // swap in the right sides
                    {
                        for (int i = (int)sqBlack.Y; i <= (int)sqBlackNew.Y - 1; i++)
                        {
                            PuzzleSwap((int)sqBlack.X, i, (int)sqBlack.X, i + 1);
                        }
                    }
                    else
                    {
                        for (int i = (int)sqBlack.Y; i > (int)sqBlackNew.Y; i--)
                        {
                            PuzzleSwap((int)sqBlack.X, i, (int)sqBlack.X, i - 1);
                        }
                    } 
                }
                else
                {
                    if (sqBlack.X < sqBlackNew.X) // swap in the right sides
                    {
                        for (int i = (int)sqBlack.X; i <= (int)sqBlackNew.X - 1; i++)
                        {
                            PuzzleSwap(i, (int)sqBlack.Y, i + 1, (int)sqBlack.Y);
                        }
                    }
                    else
                    {
                        for (int i = (int)sqBlack.X; i > (int)sqBlackNew.X; i--)
                        {
                            PuzzleSwap(i, (int)sqBlack.Y, i - 1, (int)sqBlack.Y);
                        }
                    } 
                }
                blackSquare = sqBlackNew;
            }           
        }
        /// <summary>
        /// Moves the tile at the given cell into a side-adjacent empty cell, testing left, right,
        /// up and down, where empty means the (-1, -1) entry. Off-board cells change nothing. After
        /// a swap the cell itself holds the empty entry, and the remaining tests look at its other
        /// neighbours, none of which is empty while the board has one blank.
        /// </summary>
        private void PuzzleCheckAndSwap(Vector2 arrPosition)
        {
            Vector2 v = new Vector2(-1, -1);
            int x = (int)arrPosition.X;
            int y = (int)arrPosition.Y;
            if (x>-1 && y>-1)
            { 
                if (x > 0 && myPuzzle[currentPuzzle].imageArray[x - 1, y] == v)// Swap LEFT side of the box
                {
                    myPuzzle[currentPuzzle].imageArray[x - 1, y] = myPuzzle[currentPuzzle].imageArray[x, y];
                    myPuzzle[currentPuzzle].imageArray[x, y] = v;
                }

                if (x < puzzleXdim - 1 && myPuzzle[currentPuzzle].imageArray[x + 1, y] == v)// Swap Right side of the box
                {
                    myPuzzle[currentPuzzle].imageArray[x + 1, y] = myPuzzle[currentPuzzle].imageArray[x, y];
                    myPuzzle[currentPuzzle].imageArray[x, y] = v;
                }

                if (y > 0 && x < puzzleXdim && myPuzzle[currentPuzzle].imageArray[x, y - 1] == v)// Swap Up side of the box
                {
                    myPuzzle[currentPuzzle].imageArray[x, y - 1] = myPuzzle[currentPuzzle].imageArray[x, y];
                    myPuzzle[currentPuzzle].imageArray[x, y] = v;
                }

                if (y < puzzleYdim - 1 && myPuzzle[currentPuzzle].imageArray[x, y + 1] == v) // Swap Down side of the box
                {
                    myPuzzle[currentPuzzle].imageArray[x, y + 1] = myPuzzle[currentPuzzle].imageArray[x, y];
                    myPuzzle[currentPuzzle].imageArray[x, y] = v;
                }

            }
        }
        #endregion

        #region MenuWindow functions

        /// <summary>
        /// Restarts the menu music from the beginning when the sound check box is on. It reads
        /// checkBoxMenu, so SetMainMenu must run first.
        /// </summary>
        private void MainMenuStart()
        {

            menuGlasbaInstance.Stop();

            if (checkBoxMenu[0].IsActive == true)
            {
                menuGlasbaInstance.Play();
            }

        }
        /// <summary>
        /// Builds the three button groups with their labels and positions. On the 700 by 700
        /// screen, Play sits at (490, 490) and Exit at (590, 590), each 100 pixels square; the
        /// radio buttons sit at x 480 with y 265, 320 and 375; the check boxes sit at (50, 640) and
        /// (270, 640). The handlers compare menuState strings, so these labels must match their
        /// checks.
        /// </summary>
        private void SetMainMenu()
        {
            mainMenu = new MenuData[mainMenuItems];
            mainMenu[0].menuState = "Play";
            // DrawMenuMain chooses the sprite row by array index, so reordering the items changes
            // their pictures.
            mainMenu[0].ImagePosition = 0;
            mainMenu[0].PositionOnScreen = new Vector2(screenWidth - 2 * mainMenuScreenWidth - 10, screenHeight - 2 * mainMenuScreenHeight - 10);
            mainMenu[0].IsActive = false; 
            mainMenu[0].Visible = true;
            mainMenu[0].MouseOver = false;

            mainMenu[1].menuState = "Exit";
            mainMenu[1].ImagePosition = 2;
            mainMenu[1].PositionOnScreen = new Vector2(screenWidth - mainMenuScreenWidth - 10, screenHeight - mainMenuScreenHeight - 10);
            mainMenu[1].IsActive = false;
            mainMenu[1].Visible = true;
            mainMenu[1].MouseOver = false;
            
            radioMenu = new MenuData[radioMenuItems];
            radioMenu[0].menuState = "easy";
            radioMenu[0].ImagePosition = 0;
            radioMenu[0].PositionOnScreen = new Vector2(screenWidth - radioMenuScreenWidth - 20, 385 - 120);
            // Easy starts selected, matching the default 3 by 3 grid and the scrambleMovesMax of
            // 29.
            radioMenu[0].IsActive = true;
            radioMenu[0].Visible = true;
            radioMenu[0].MouseOver = false;

            radioMenu[1].menuState = "medium";
            radioMenu[1].ImagePosition = 1;
            radioMenu[1].PositionOnScreen = new Vector2(screenWidth - radioMenuScreenWidth - 20, 440 - 120);
            radioMenu[1].IsActive = false;
            radioMenu[1].Visible = true;
            radioMenu[1].MouseOver = false;

            radioMenu[2].menuState = "hard";
            radioMenu[2].ImagePosition = 2;
            radioMenu[2].PositionOnScreen = new Vector2(screenWidth -radioMenuScreenWidth-20 , 440 - 65);
            radioMenu[2].IsActive = false;
            radioMenu[2].Visible = true;
            radioMenu[2].MouseOver = false;

            checkBoxMenu = new MenuData[checkBoxItems];
            checkBoxMenu[0].menuState = "sound";
            checkBoxMenu[0].ImagePosition = 0;
            checkBoxMenu[0].PositionOnScreen = new Vector2(50, screenHeight - checkBoxScreenHeight - 10);
            // Sound starts on; its IsActive gates the music and the hover, click and slide sounds.
            checkBoxMenu[0].IsActive = true;
            checkBoxMenu[0].Visible = true;
            checkBoxMenu[0].MouseOver = false;

            // Index 1 controls whether DrawPuzzle prints tile numbers; it starts off.
            checkBoxMenu[1].menuState = "nubers";
            checkBoxMenu[1].ImagePosition = 1;
            checkBoxMenu[1].PositionOnScreen = new Vector2(270, screenHeight - checkBoxScreenHeight - 10);
            checkBoxMenu[1].IsActive = false;
            checkBoxMenu[1].Visible = true;
            checkBoxMenu[1].MouseOver = false;            
        }

        #endregion

        /// <summary>
        /// Loads every asset, then builds state in a fixed order. The screen size must be read
        /// before SetMainMenu places the buttons, and SetMainMenu must create checkBoxMenu before
        /// MainMenuStart reads it.
        /// </summary>
        protected override void LoadContent()
        {            
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);

            // Graphics device
            this.device = graphics.GraphicsDevice;

            // Load textures            
            menuStart = Content.Load<Texture2D>("CircleMenu");
            menuRadio = Content.Load<Texture2D>("MenuRadioButtons");
            menuCheck = Content.Load<Texture2D>("MenuRadioButtonsSound");

            kvadratObroba = Content.Load<Texture2D>("KvadratObroba");
            kvadratObroba2 = Content.Load<Texture2D>("KvadratObroba2");

            picturePuzzle = Content.Load<Texture2D>("PicturePuzzle");
            // Load Sounds
            soundMouseOver = Content.Load<SoundEffect>("MouseOver");
            // Instances let Update and the hover code check whether a sound is still playing
            // before starting it again.
            soundMouseOverInstance = soundMouseOver.CreateInstance();
                       
            soundClick = Content.Load<SoundEffect>("Click");
            soundClickInstance = soundClick.CreateInstance();
            
            soundSlide = Content.Load<SoundEffect>("Slide");
            soundSlideInstance = soundSlide.CreateInstance();

            menuGlasba = Content.Load<SoundEffect>("PeaceAvtorSamExample");
            menuGlasbaInstance = menuGlasba.CreateInstance();

            // Load game data
            // Screen
            screenWidth = this.device.PresentationParameters.BackBufferWidth;
            screenHeight = this.device.PresentationParameters.BackBufferHeight;
            
            // Set up fonts
            font = Content.Load<SpriteFont>("myFont");
            font2 = Content.Load<SpriteFont>("myFont2");
            // Menu
            SetMainMenu();
            MainMenuStart();
            // Load puzzle
            SetUpPuzzles();
            // Needs numPuzzles, which SetUpPuzzles sets above.
            SetUpPuzzlesScreenDimensions();
        }

        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Maps a mouse point to a cell of the current puzzle, or to (-1, -1) outside its
        /// rectangle. The right and bottom edges are excluded, so the result never reaches
        /// puzzleXdim. Example: in the Play layout, 20 to 600 with a 3 by 3 grid, mouse x 300 gives
        /// (280 / 580) * 3 = 1.45, which is column 1.
        /// </summary>
        private Vector2 ScreenToArrPosition(Vector2 mousePosition)
        {
            int x = -1;
            int y = -1;
            if (myPuzzle[currentPuzzle].screenStartX <= mousePosition.X && myPuzzle[currentPuzzle].screenEndX > mousePosition.X && myPuzzle[currentPuzzle].screenStartY <= mousePosition.Y && myPuzzle[currentPuzzle].screenEndY > mousePosition.Y)
            {
                x = (int)(((mousePosition.X - myPuzzle[currentPuzzle].screenStartX) / (myPuzzle[currentPuzzle].screenEndX - myPuzzle[currentPuzzle].screenStartX)) * puzzleXdim);
                y = (int)(((mousePosition.Y - myPuzzle[currentPuzzle].screenStartY) / (myPuzzle[currentPuzzle].screenEndY - myPuzzle[currentPuzzle].screenStartY)) * puzzleYdim);
            }
            return new Vector2(x, y);
        }        
        /// <summary>
        /// Handles the buttons, radio buttons and check boxes in every state Update calls it from.
        /// For each visible item under the pointer it plays the hover sound once on entry and, if
        /// the left button is down, runs the item's action. Items not under the pointer lose their
        /// hover flag, so they are drawn plain again.
        /// </summary>
        private void ProcessMenuMainMouse(GameTime gameTime)
        {
            if (IsMouseVisible == true)
            {
                MouseState mState = Mouse.GetState();                
                float mSeconds = (float)gameTime.TotalGameTime.TotalMilliseconds;
                // Clicks are taken at most once per 200 ms. The timestamp is written in
                // ProcessMousePuzzle, which Update calls after this method in Play and menu
                // states, and by a check box click, which is taken in every state. Holding the
                // button repeats the action every 200 ms.
                if (mSeconds - lastMouseTimeClick > 200)
                { 
                    for (int i = 0; i < mainMenuItems; i++)
                    {
                        if (mainMenu[i].Visible == true)
                        {
                            if (mState.X >= mainMenu[i].PositionOnScreen.X &&
                                mState.X <= mainMenu[i].PositionOnScreen.X + mainMenuScreenWidth &&
                                mState.Y >= mainMenu[i].PositionOnScreen.Y &&
                                mState.Y <= mainMenu[i].PositionOnScreen.Y + mainMenuScreenHeight)
                            {
                                // MouseOver is still false only on the first frame over the item,
                                // so the hover sound plays once per entry.
                                if (mainMenu[i].MouseOver == false && checkBoxMenu[0].IsActive == true && soundMouseOverInstance.State != SoundState.Playing)
                                {
                                    soundMouseOverInstance.Play();
                                }
                                mainMenu[i].MouseOver = true;                                
                                if (mState.LeftButton == ButtonState.Pressed)
                                {
                                    // Sound
                                    if (checkBoxMenu[0].IsActive == true)
                                    {
                                        soundClick.Play();
                                    }

                                    if (mainMenu[i].menuState == "Play")
                                    {
                                        // The board is solved at this point, because the menu
                                        // layout reset it, so taking out the bottom-right tile
                                        // gives the scramble a known start to shuffle.
                                        blackSquare.X = puzzleXdim - 1;
                                        blackSquare.Y = puzzleYdim - 1;
                                        myPuzzle[currentPuzzle].imageArray[(int)blackSquare.X, (int)blackSquare.Y] = new Vector2(-1, -1);
                                        // The state must be Scramble before
                                        // SetUpPuzzlesScreenDimensions runs. That call then picks
                                        // the game layout and skips SetPuzzleArray, which would
                                        // otherwise restore the removed piece.
                                        gameStateWindow = GameStateWindow.Scramble;
                                        // Play and the grid choices are hidden during a game; Exit
                                        // stays visible to leave it.
                                        mainMenu[0].Visible = false;
                                        mainMenu[1].Visible = true;                                        
                                        radioMenu[0].Visible = false;
                                        radioMenu[1].Visible = false;
                                        radioMenu[2].Visible = false;
                                        SetUpPuzzlesScreenDimensions();
                                        InitScrambleData();
                                    }
                                    else if (mainMenu[i].menuState == "Options")
                                    {
                                        gameStateWindow = GameStateWindow.MenuMain;
                                        SetUpPuzzlesScreenDimensions();
                                        mainMenu[0].Visible = true;
                                        mainMenu[1].Visible = false;
                                        radioMenu[0].Visible = true;
                                        radioMenu[1].Visible = true;
                                        radioMenu[2].Visible = true;
                                    }
                                    else if (mainMenu[i].menuState == "Exit")
                                    {
                                        // Exit quits from the menu and returns to the menu from a
                                        // game. During a slide, a scramble or the solved screen
                                        // the click has no effect.
                                        if (gameStateWindow == GameStateWindow.MenuMain)
                                        {
                                            gameStateWindow = GameStateWindow.Exit;
                                            Exit();
                                        }
                                        else if (gameStateWindow == GameStateWindow.Play)
                                        {
                                            // Returning to the menu resets the boards through the
                                            // menu layout, so the unfinished game is lost.
                                            gameStateWindow = GameStateWindow.MenuMain;
                                            SetUpPuzzlesScreenDimensions();
                                            mainMenu[0].Visible = true;
                                            mainMenu[1].Visible = true;
                                            radioMenu[0].Visible = true;
                                            radioMenu[1].Visible = true;
                                            radioMenu[2].Visible = true;
                                        }
                                    }                                  
                                }
                            }
                            else
                            {                               
                                mainMenu[i].MouseOver = false;
                            }

                        }
                    }

                    //- Radio punkt selection

                    int activeRadioMenu = -1;

                    // activeRadioMenu holds the index of the radio button pressed this frame, or
                    // -1. It is applied after the loop so that only one button stays active.
                    for (int i = 0; i < radioMenuItems; i++)
                    {
                        if (radioMenu[i].Visible == true)
                        {
                            if (mState.X >= radioMenu[i].PositionOnScreen.X &&
                                mState.X <= radioMenu[i].PositionOnScreen.X + radioMenuScreenWidth &&
                                mState.Y >= radioMenu[i].PositionOnScreen.Y &&
                                mState.Y <= radioMenu[i].PositionOnScreen.Y + radioMenuScreenHeight)
                            {
                                if (radioMenu[i].MouseOver == false && checkBoxMenu[0].IsActive == true && soundMouseOverInstance.State != SoundState.Playing)
                                {
                                    soundMouseOverInstance.Play();
                                }
                                radioMenu[i].MouseOver = true;                                
                                if (mState.LeftButton == ButtonState.Pressed)
                                {                                    
                                    // Sound
                                    if (checkBoxMenu[0].IsActive == true)
                                    {
                                        soundClick.Play();
                                    }
                                    activeRadioMenu = i;
                                }
                            }
                            else
                            {
                                radioMenu[i].MouseOver = false;
                            }
                        }
                    }
                    if (activeRadioMenu > -1)
                    {
                        for (int i = 0; i < radioMenuItems; i++)
                        {
                            radioMenu[i].IsActive = false;
                        }
                        radioMenu[activeRadioMenu].IsActive = true;
                        // Index 0, 1 or 2 gives 3, 4 or 5 per side, and the scramble length
                        // becomes side squared plus 20: 29, 36 or 45 moves.
                        puzzleXdim = activeRadioMenu + 3;
                        puzzleYdim = activeRadioMenu + 3;
                        scrambleMovesMax = (puzzleXdim * puzzleYdim) + 20;
                    }
                    // The check boxes respond in every state that calls this method, including
                    // during a game.
                    for (int i = 0; i < checkBoxItems; i++)
                    {
                        if (checkBoxMenu[i].Visible == true)
                        {
                            if (mState.X >= checkBoxMenu[i].PositionOnScreen.X &&
                                mState.X <= checkBoxMenu[i].PositionOnScreen.X + checkBoxScreenWidth &&
                                mState.Y >= checkBoxMenu[i].PositionOnScreen.Y &&
                                mState.Y <= checkBoxMenu[i].PositionOnScreen.Y + checkBoxScreenHeight)
                            {
                                if (checkBoxMenu[i].MouseOver == false && checkBoxMenu[0].IsActive == true && soundMouseOverInstance.State != SoundState.Playing)
                                {
                                    soundMouseOverInstance.Play();
                                }
                                checkBoxMenu[i].MouseOver = true;                                
                                if (mState.LeftButton == ButtonState.Pressed)
                                {
                                    // Sound
                                    if (checkBoxMenu[0].IsActive == true)
                                    {
                                        soundClick.Play();
                                    }
                                    
                                    lastMouseTimeClick = mSeconds;
                                    // Each accepted press flips the box; a held button flips it
                                    // again every 200 ms.
                                    checkBoxMenu[i].IsActive = !checkBoxMenu[i].IsActive;
                                    // The sound box starts or stops the music at once; the other
                                    // sounds check IsActive each time they would play.
                                    if (checkBoxMenu[i].menuState == "sound")
                                    {
                                        if (checkBoxMenu[i].IsActive == true)
                                        {
                                            menuGlasbaInstance.Play();
                                        }
                                        else
                                        {
                                            menuGlasbaInstance.Stop();
                                        }
                                    }                                    
                                }
                            }
                            else
                            {                                
                                checkBoxMenu[i].MouseOver = false;
                            }

                        }
                    }

                }
            }
        }
        /// <summary>
        /// Moves the menu to another picture depending on which side of the small board was
        /// clicked. The column is made 1-based and compared with half the side. On 3 by 3 the
        /// middle is 1.5, so column 0 goes back and columns 1 and 2 go forward; on 4 by 4, column 1
        /// equals the middle of 2 and does nothing. The index stops at 0 and at numPuzzles - 1.
        /// </summary>
        private void PuzzleChange(Vector2 arrPosition)
        {
            float columnSelected = (int)arrPosition.X;
            if (columnSelected > -1)
            {
                columnSelected++;
                float screenMiddle = puzzleXdim / 2f;
                if (columnSelected < screenMiddle)
                {
                    if (currentPuzzle > 0)
                    {
                        currentPuzzle--;
                    }
                }
                if (columnSelected > screenMiddle)
                {
                    if (currentPuzzle < numPuzzles - 1)
                    {
                        currentPuzzle++;
                    }
                }
            }

        }
        /// <summary>
        /// Escape during a game returns to the menu, which resets the boards; Escape on the menu
        /// quits.
        /// </summary>
        private void ProcessKeyboard()
        {
            KeyboardState keyboardState = Keyboard.GetState();
            if (gameStateWindow== GameStateWindow.Play && keyboardState.IsKeyDown(Keys.Escape))
            {
                gameStateWindow = GameStateWindow.MenuMain;
                SetUpPuzzlesScreenDimensions();
                mainMenu[0].Visible = true;
                mainMenu[1].Visible = true;
                radioMenu[0].Visible = true;
                radioMenu[1].Visible = true;
                radioMenu[2].Visible = true;
            }
            // Only a new press quits, so the press that left a game does not also close the program.
            else if (gameStateWindow == GameStateWindow.MenuMain && keyboardState.IsKeyDown(Keys.Escape) && lastKeyboardState.IsKeyUp(Keys.Escape))
            {
                this.Exit();
            }
            lastKeyboardState = keyboardState;
        }
        /// <summary>
        /// Turns the pointer into a board cell every frame. A click outside the 200 ms window
        /// starts the pending slide in Play, changes the picture on the menu, or leaves
        /// PuzzleSolved for the menu when it lands on the board. Afterwards, in Play only, the move
        /// marks are rebuilt from the cell under the pointer, so the highlighted tiles follow the
        /// mouse, and a click acts on the marks left by the previous frame.
        /// </summary>
        private void ProcessMousePuzzle(GameTime gameTime)
        {
            if (IsMouseVisible == true)
            {
                MouseState mState = Mouse.GetState();
                Vector2 mousePosition = new Vector2(mState.X, mState.Y);
                Vector2 clickOnArray = ScreenToArrPosition(mousePosition);

                if (mState.LeftButton == ButtonState.Pressed)
                {
                    float mSeconds = (float)gameTime.TotalGameTime.TotalMilliseconds;
                    if (mSeconds - lastMouseTimeClick > 200)
                    {
                        if (_debug == true)
                        {
                            xDebugStr = clickOnArray.X.ToString();
                            yDebugStr = clickOnArray.Y.ToString();
                        }
                        if (gameStateWindow == GameStateWindow.Play || gameStateWindow == GameStateWindow.Scramble)
                        {
                            //Move square
                            if (moveDirection.X > -1 || moveDirection.Y > -1)
                            {
                                // A move is pending when either component of moveDirection differs
                                // from -1. From here Update animates the marked tiles and ignores
                                // board clicks until the slide commits. A click that leaves no
                                // move still uses up the 200 ms window.
                                gameStateWindow = GameStateWindow.Slide;
                                if (checkBoxMenu[0].IsActive == true)
                                {
                                    // Stopping first restarts the slide sound from the beginning
                                    // when clicks come faster than the sound lasts.
                                    soundSlideInstance.Stop();
                                    soundSlideInstance.Play();
                                }
                                slideStartTime = mSeconds;
                            }                            
                        }
                        else if (gameStateWindow == GameStateWindow.MenuMain)
                        {
                            PuzzleChange(clickOnArray);
                        }
                         else if (gameStateWindow == GameStateWindow.PuzzleSolved && clickOnArray.X > -1)
                        {
                            gameStateWindow = GameStateWindow.MenuMain;                            
                        }
                        lastMouseTimeClick = mSeconds;
                    }
                }
                if (gameStateWindow== GameStateWindow.Play)
                {
                    // ClearMarkedToMove runs first because SetMarkedToMove only adds marks;
                    // without it, tiles from an earlier hover would stay highlighted.
                    ClearMarkedToMove();
                    SetMarkedToMove(clickOnArray);
                }
            }  
        }
        /// <summary>
        /// Draws the logo, credit lines and puzzle counter outside the game states, then every
        /// visible button, radio button and check box from its sprite sheet.
        /// </summary>
        private void DrawMenuMain()
        {
            if (gameStateWindow != GameStateWindow.Play && gameStateWindow != GameStateWindow.Slide &&
                gameStateWindow != GameStateWindow.Scramble && gameStateWindow != GameStateWindow.Solved)
            {
                //- Draw the game logo
                spriteBatch.Draw(picturePuzzle, new Rectangle((screenWidth - picturePuzzle.Width) / 2, - 20,
                                                               picturePuzzle.Width, picturePuzzle.Height),
                                                               new Rectangle(0, 0,
                                                               picturePuzzle.Width, picturePuzzle.Height),
                                                               Color.White);

                // Credit lines, drawn in the smaller font along the top edge.
                spriteBatch.DrawString(font2, "Programing: Alex Sample v 1.0", new Vector2(10, 10), Color.Gray);
                spriteBatch.DrawString(font2, "Music, photo, graphics : Sam Example", new Vector2(screenHeight - 230, 10), Color.Gray);
                // Shows the 1-based index of the selected puzzle over the total, for example 1 /
                // 22.
                spriteBatch.DrawString(font, (currentPuzzle+1).ToString() + " / "+ numPuzzles.ToString(), new Vector2(350, screenHeight - 100), Color.Gray);                
            }

            //- Draw menu items
            int pozX = 0;

            for (int i = 0; i < mainMenuItems; i++)
            {
                if (mainMenu[i].Visible == true)
                {
                    pozX = 0;
                    // Column 0 of the sheet is the plain button and column 1 the hovered one; the
                    // row is the item index.
                    if (mainMenu[i].MouseOver == true)
                    {
                        pozX = 1;
                    }

                    spriteBatch.Draw(menuStart, new Rectangle((int)mainMenu[i].PositionOnScreen.X, (int)mainMenu[i].PositionOnScreen.Y, mainMenuScreenWidth, mainMenuScreenHeight),
                                                    new Rectangle(mainMenuPictureWidth * pozX, mainMenuPictureHeight * i, mainMenuPictureWidth, mainMenuPictureHeight),
                                                    Color.White);
                }
            }

            for (int i = 0; i < radioMenuItems; i++)
            {
                if (radioMenu[i].Visible == true)
                {
                    // Sheet column 0 means off, 1 off and hovered, 2 on, and 3 on and hovered.
                    if (radioMenu[i].IsActive == false)
                    {
                        pozX = 0;
                    }
                    else
                    {
                        pozX = 2;
                    }
                    if (radioMenu[i].MouseOver == true)
                    {
                        pozX = pozX + 1;                            
                    }
                    spriteBatch.Draw(menuRadio, new Rectangle((int)radioMenu[i].PositionOnScreen.X, (int)radioMenu[i].PositionOnScreen.Y, radioMenuScreenWidth, radioMenuScreenHeight),
                                                    new Rectangle(radioMenuPictureWidth * pozX, radioMenuPictureHeight * i, radioMenuPictureWidth, radioMenuPictureHeight),
                                                    Color.White);                    
                }
            }
            for (int i = 0; i < checkBoxItems; i++)
            {
                if (checkBoxMenu[i].Visible == true)
                {
                    if (checkBoxMenu[i].IsActive == false)
                    {
                        pozX = 0;
                    }
                    else
                    {
                        pozX = 2;
                    }
                    if (checkBoxMenu[i].MouseOver == true)
                    {
                        pozX = pozX + 1;
                    }
                    spriteBatch.Draw(menuCheck, new Rectangle((int)checkBoxMenu[i].PositionOnScreen.X, (int)checkBoxMenu[i].PositionOnScreen.Y, checkBoxScreenWidth, checkBoxScreenHeight),
                                                    new Rectangle(checkBoxPictureWidth * pozX, checkBoxPictureHeight * i, checkBoxPictureWidth, checkBoxPictureHeight),
                                                    Color.White);
                }
            }
        }
        /// <summary>
        /// Draws each cell of the current grid by cutting the tile named in imageArray out of the
        /// puzzle picture and stretching it over the cell's screen rectangle; the empty cell is
        /// skipped. Marked tiles get the second frame and, during a slide, the pixel offset;
        /// unmarked tiles get the plain frame. In Solved, both frames and the numbers are left off.
        /// </summary>
        private void DrawPuzzle()
        {
            int x;
            int y;
            int screenX;
            int screenY;
            int screenDimX;
            int screenDimY;
            int pX;
            int pY;
            int pDimX;
            int pDimY;

            for (int xx = 0; xx < puzzleXdim; xx++)
            {
                for (int yy = 0; yy < puzzleYdim; yy++)
                {
                    x = (int)myPuzzle[currentPuzzle].imageArray[xx, yy].X;
                    y = (int)myPuzzle[currentPuzzle].imageArray[xx, yy].Y;
                    if (x > -1 && y > -1)
                    {
                        // Cell size uses integer division: in the Play layout 580 / 3 = 193, so
                        // column 2 starts at 20 + 386 = 406.
                        screenX = myPuzzle[currentPuzzle].screenStartX + ((myPuzzle[currentPuzzle].screenEndX - myPuzzle[currentPuzzle].screenStartX) / puzzleXdim) * xx;
                        screenY = myPuzzle[currentPuzzle].screenStartY + ((myPuzzle[currentPuzzle].screenEndY - myPuzzle[currentPuzzle].screenStartY) / puzzleYdim) * yy;

                        screenDimX = (myPuzzle[currentPuzzle].screenEndX - myPuzzle[currentPuzzle].screenStartX) / puzzleXdim;
                        screenDimY = (myPuzzle[currentPuzzle].screenEndY - myPuzzle[currentPuzzle].screenStartY) / puzzleYdim;
                        // The picture is cut into the same grid, so tile (x, y) is the block at x
                        // and y times the picture size divided by the side length.
                        pX = (myPuzzle[currentPuzzle].puzzleTexture.Width / puzzleXdim) * x;
                        pY = (myPuzzle[currentPuzzle].puzzleTexture.Height / puzzleYdim) * y;

                        pDimX = myPuzzle[currentPuzzle].puzzleTexture.Width / puzzleXdim;
                        pDimY = myPuzzle[currentPuzzle].puzzleTexture.Height / puzzleYdim;

                        if (myPuzzle[currentPuzzle].markedToMoveArray[xx, yy] == true)
                        {
                            // Only the marked tiles move, shifted by slideXtmp and slideYtmp,
                            // which Update grows from 0 toward one cell over the slide.
                            if (gameStateWindow == GameStateWindow.Slide || gameStateWindow == GameStateWindow.Scramble)
                            {
                                spriteBatch.Draw(myPuzzle[currentPuzzle].puzzleTexture, new Rectangle(screenX + (int)slideXtmp, screenY + (int)slideYtmp, screenDimX, screenDimY),
                                                    new Rectangle(pX, pY, pDimX, pDimY), Color.White);
                                spriteBatch.Draw(kvadratObroba2, new Rectangle(screenX + (int)slideXtmp, screenY + (int)slideYtmp, screenDimX, screenDimY),
                                    new Rectangle(0, 0, kvadratObroba.Height, kvadratObroba.Width), Color.White);
                                if (checkBoxMenu[1].IsActive == true)
                                {
                                    // The number is the tile's position in reading order of the
                                    // solved picture: tile (2, 1) on 3 by 3 shows 3 + 3 = 6.
                                    spriteBatch.DrawString(font, ((x + 1) + puzzleXdim * y).ToString(), new Vector2(screenX + 20 + (int)slideXtmp, screenY + 20 + (int)slideYtmp), Color.White);
                                }
                            }
                            else
                            {
                                spriteBatch.Draw(myPuzzle[currentPuzzle].puzzleTexture, new Rectangle(screenX, screenY, screenDimX, screenDimY),
                                                 new Rectangle(pX, pY, pDimX, pDimY), Color.White);
                                // Marked tiles at rest keep the highlight frame, which shows the
                                // player which tiles a click would move.
                                if (gameStateWindow != GameStateWindow.Solved)
                                {
                                    spriteBatch.Draw(kvadratObroba2, new Rectangle(screenX, screenY, screenDimX, screenDimY),
                                                 new Rectangle(0, 0, kvadratObroba.Height, kvadratObroba.Width), Color.White);
                                    if (checkBoxMenu[1].IsActive == true)
                                    {
                                        spriteBatch.DrawString(font, ((x + 1) + puzzleXdim * y).ToString(), new Vector2(screenX + 20, screenY + 20), Color.White);
                                    }
                                }
                            }
                        }
                        else
                        {
                            spriteBatch.Draw(myPuzzle[currentPuzzle].puzzleTexture, new Rectangle(screenX, screenY, screenDimX, screenDimY),
                                                 new Rectangle(pX, pY, pDimX, pDimY), Color.White);
                            if (gameStateWindow != GameStateWindow.Solved)
                            {
                                spriteBatch.Draw(kvadratObroba, new Rectangle(screenX, screenY, screenDimX, screenDimY),
                                             new Rectangle(0, 0, kvadratObroba.Height, kvadratObroba.Width), Color.White);
                                if (checkBoxMenu[1].IsActive == true)
                                {
                                    spriteBatch.DrawString(font, ((x + 1) + puzzleXdim * y).ToString(), new Vector2(screenX + 20, screenY + 20), Color.White);
                                }
                            }
                        }
                        

                    }
                }
            }

            if (_debug == true)
            {
                string strDebug = " " + scrambleMoves.ToString() + " " + scrambleMovesMax.ToString();
                spriteBatch.DrawString(font, strDebug, new Vector2(10, graphics.PreferredBackBufferHeight - 80), Color.White);
            }

        }
        /// <summary>
        /// Runs once per frame: the gamepad Back button quits, the music is kept playing, and the
        /// state decides which handlers run. Play and PuzzleSolved handle the keyboard, the buttons
        /// and board clicks. Slide and Scramble handle the keyboard and buttons and advance the
        /// animation. MenuMain handles the same input as Play, Solved waits five seconds, and Exit
        /// only reads the keyboard.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            // For Mobile devices, this logic will close the Game when the Back button is pressed
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
            {
                Exit();
            }

            float mSeconds = (float)(gameTime.TotalGameTime.TotalMilliseconds);            

            // Starting the instance again whenever it stops keeps the music looping while sound is
            // on.
            if (menuGlasbaInstance.State != SoundState.Playing && checkBoxMenu[0].IsActive == true)
            {
                menuGlasbaInstance.Play();
            }
            
            #region MainLoop GameState

            if (gameStateWindow == GameStateWindow.Play || gameStateWindow == GameStateWindow.PuzzleSolved)
            {
                ProcessKeyboard();
                ProcessMenuMainMouse(gameTime);
                ProcessMousePuzzle(gameTime);
            }
            else if (gameStateWindow == GameStateWindow.Slide || gameStateWindow == GameStateWindow.Scramble)
            {
                ProcessKeyboard();
                ProcessMenuMainMouse(gameTime);
                // The slide has run its full time, so it is committed, and then the scramble
                // either goes on or play returns. slideStartTime is not reset when a scramble
                // begins, so the first scramble move commits as soon as more than slideTimeMS has
                // passed since the previous slide started.
                if (mSeconds - slideStartTime > slideTimeMS)
                {
                    SwitchSquares(blackSquare, blackSquareNew);
                    // scrambleMoves above zero means a scramble is running. It starts at 1 and goes
                    // up after each committed move, so exactly scrambleMovesMax moves are made.
                    // With 29, the move that lifts the count to 30 ends the scramble and sets it
                    // to 0.
                    if (scrambleMoves > 0)
                    {
                        scrambleMoves++;
                        if (scrambleMoves > scrambleMovesMax)
                        {
                            scrambleMoves = 0;
                        }
                    }

                    
                    // scrambleMoves is 0 both after a player's slide and after the last scramble
                    // move; play then resumes at normal speed.
                    if (scrambleMoves == 0)
                    {
                        gameStateWindow = GameStateWindow.Play;
                        slideTimeMS = slideTimeMSPlay;
                    }
                    else
                    {
                        // The next random move starts at once. The state becomes Slide so the
                        // offset animates, while scrambleMoves keeps the scramble going.
                        ClearMarkedToMove();
                        RandomMarkedToMove();
                        gameStateWindow = GameStateWindow.Slide;
                        slideStartTime = mSeconds;
                    }
                    // Offsets go back to 0, so the committed tiles are drawn at their new cells
                    // without a jump.
                    slideXtmp = 0;
                    slideYtmp = 0;

                    // The solved test runs only on return to Play, which also follows the last
                    // scramble move.
                    if (gameStateWindow == GameStateWindow.Play)
                    {
                        CheckPuzzleSolved(currentPuzzle, gameTime);
                    }

                }
                else
                {
                    // Fraction of the slide elapsed, from 0 to 1, times one cell in pixels along
                    // moveDirection. Example: 100 of 200 ms on a 193 pixel cell moving left gives
                    // a slideXtmp of -96.5.
                    float partTime = (mSeconds - slideStartTime) / slideTimeMS;
                    float dimX = (myPuzzle[currentPuzzle].screenEndX - myPuzzle[currentPuzzle].screenStartX) / puzzleXdim;
                    float dimY = (myPuzzle[currentPuzzle].screenEndY - myPuzzle[currentPuzzle].screenStartY) / puzzleYdim;
                    slideXtmp = dimX * partTime * moveDirection.X;
                    slideYtmp = dimY * partTime * moveDirection.Y;
                }
            }
            else if (gameStateWindow == GameStateWindow.MenuMain)
            {
                ProcessKeyboard();
                ProcessMenuMainMouse(gameTime);
                ProcessMousePuzzle(gameTime);
            }
            else if (gameStateWindow == GameStateWindow.Solved)
            {
                ProcessKeyboard();
                ProcessMenuMainMouse(gameTime);
                // After 5000 ms on the finished picture the menu returns, and the menu layout
                // resets the board.
                if (mSeconds - puzzleSolvedMS > 5000)
                {
                    gameStateWindow = GameStateWindow.MenuMain;
                    SetUpPuzzlesScreenDimensions();
                    mainMenu[0].Visible = true;
                    mainMenu[1].Visible = true;
                    radioMenu[0].Visible = true;
                    radioMenu[1].Visible = true;
                    radioMenu[2].Visible = true;
                }
            }
            else if (gameStateWindow == GameStateWindow.Exit)
            {
                ProcessKeyboard();
            }
            #endregion

            base.Update(gameTime);
        }

        /// <summary>
        /// Clears to black, then draws in an order set by the state. During play the board goes
        /// over the menu; on the menu, the buttons and logo go over the small board. Scramble is
        /// not listed, so a frame spent in it shows only black, and Options and Exit draw nothing.
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);

            if (gameStateWindow == GameStateWindow.Play ||
                gameStateWindow == GameStateWindow.PuzzleSolved ||
                gameStateWindow == GameStateWindow.Slide ||
                gameStateWindow == GameStateWindow.Solved)
            {
                spriteBatch.Begin();                
                DrawMenuMain();
                DrawPuzzle();
                spriteBatch.End();
            }
            else if (gameStateWindow == GameStateWindow.MenuMain)
            {
                spriteBatch.Begin();                
                DrawPuzzle();
                DrawMenuMain();
                spriteBatch.End();
            }
            else if (gameStateWindow == GameStateWindow.Options)
            {
                spriteBatch.Begin();
                spriteBatch.End();
            }
            else if (gameStateWindow == GameStateWindow.Exit)
            {
                spriteBatch.Begin();
                spriteBatch.End();
            }
            
            base.Draw(gameTime);
        }
    }
}
