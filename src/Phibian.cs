/*
 * Sets up a 1280×720 back buffer and a shared content manager, then on Initialize hands off to
 * Level and ScreenManager and opens with a loading screen. Each frame reads input first, then
 * updates and draws Level before the base Game does its own work. The static fields let other
 * classes reach the graphics, content and storage device. High scores go through an asynchronous
 * storage flow: the selector sets StorageDevice, then OpenContainerCallback loads or saves
 * depending on the state passed along.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
#endregion

namespace MasterPiece
{
    /// <summary>
    /// The game: sets up the level and the screens, then reads input, updates and draws them
    /// each frame.
    /// </summary>
    public class Phibian : Game
    {
        public static GraphicsDeviceManager Graphics;
        /// <summary>
        /// The new modifier hides Game.Content with a static field pointing at the same manager, so
        /// code without a Game reference can load assets.
        /// </summary>
        public static new ContentManager Content;
        public static float AspectRatio;
        public static StorageDevice StorageDevice;

        const string HighScoreFile = "HighScores.txt";

        public Phibian()
        {
            Graphics = new GraphicsDeviceManager(this);
            Graphics.PreferredBackBufferWidth = 1280;
            Graphics.PreferredBackBufferHeight = 720;
            Content = base.Content;
            Content.RootDirectory = "Content";
        }

        protected override void Initialize()
        {
            base.Initialize();
            AspectRatio = GraphicsDevice.Viewport.AspectRatio;
            Level.Initialize();
            ScreenManager.Initialize(this);
            ScreenManager.AddScreen(new LoadingScreen(ScreenManager.ScreenManagerInstance));
        }

        protected override void Update(GameTime gameTime)
        {
            // Input is polled before Level updates so that players and screens see this frame's
            // button presses.
            InputManager.Update(gameTime);
            Level.Update(gameTime);
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            Level.Draw(gameTime);
            base.Draw(gameTime);
        }

        /// <summary>
        /// Asks the player for a storage device once; the chosen device then loads the high
        /// scores.
        /// </summary>
        public static void TryShowStorage(PlayerIndex player)
        {
            // Once a device has been chosen it is kept, so the selector is not shown again.
            if (StorageDevice != null)
                return;
            // Here StorageDevice names the type's static method, not the field of the same name,
            // so this call works while the field is still null.
            StorageDevice.BeginShowSelector(player, result =>
            {
                StorageDevice = StorageDevice.EndShowSelector(result);
                // When no device comes back the field stays null, so a later call shows the
                // selector again.
                if (StorageDevice != null && StorageDevice.IsConnected)
                    StorageDevice.BeginOpenContainer("PhibianHighScores",
                        new AsyncCallback(OpenContainerCallback), StorageState.Load);
            }, StorageState.ShowSelector);
        }

        /// <summary>
        /// Loads or saves the high scores, as the StorageState passed as state says. The file
        /// holds a line of initials and score for each entry.
        /// </summary>
        public static void OpenContainerCallback(IAsyncResult result)
        {
            using (StorageContainer container = StorageDevice.EndOpenContainer(result))
            {
                // AsyncState carries the StorageState that was given to BeginOpenContainer.
                if ((StorageState)result.AsyncState == StorageState.Load)
                {
                    // With no file yet, the current list is left as it is.
                    if (!container.FileExists(HighScoreFile))
                        return;
                    Level.HighScores.Clear();
                    using (StreamReader reader = new StreamReader(container.OpenFile(HighScoreFile, FileMode.Open)))
                    {
                        string line;
                        while ((line = reader.ReadLine()) != null)
                        {
                            // Each line holds initials, a space and a score, as the save branch
                            // writes them, so "P1 1200" becomes initials P1 and score 1200.
                            string[] parts = line.Split(' ');
                            Level.HighScores.Add(new HighScore(parts[0], int.Parse(parts[1])));
                        }
                    }
                    // The list is sorted by HighScore's own ordering, and a later save writes it
                    // out in that order.
                    Level.HighScores.Sort();
                }
                else if ((StorageState)result.AsyncState == StorageState.Save)
                {
                    // The file is created anew and filled with the whole current list.
                    using (StreamWriter writer = new StreamWriter(container.CreateFile(HighScoreFile)))
                    {
                        foreach (HighScore highScore in Level.HighScores)
                            writer.WriteLine(highScore.Initials + " " + highScore.Score);
                    }
                }
            }
        }
    }

    public static class Program
    {
        static void Main()
        {
            // Disposing the game after Run returns releases its graphics and content.
            using (Phibian game = new Phibian())
                game.Run();
        }
    }
}
