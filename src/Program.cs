/*
 * Starts the game from Main and declares a state enum plus two plain structs for menu entries and
 * puzzle layout.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace PuzzleSlide
{
    public static class Program
    {
        static void Main()
        {
            // The using block disposes the game once Run returns at the end of the game loop.
            using (var game = new Game1())
                game.Run();
        }
    }

    enum GameStateWindow
    {
        MenuMain,
        Play,
        PuzzleSolved,
        Options,
        Exit,
        Slide,
        Scramble,
        Solved
    }

    public struct MenuData
    {
        public string menuState;
        public Int32 ImagePosition;
        public Vector2 PositionOnScreen;
        public bool IsActive;
        public bool Visible;
        public bool MouseOver;
    }

	/// <summary>
	/// Copies of this struct still share the same two arrays and texture, since those fields are
	/// references.
	/// </summary>
	public struct PuzzleData {
		public Vector2[,] imageArray;
		
		public bool[,] markedToMoveArray;
		public Texture2D puzzleTexture;
		public int screenStartX;
		public int screenStartY;
		public int screenEndX;
		public int screenEndY;
	}
}
