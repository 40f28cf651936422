/*
 * A popup that shows a single credits texture, slides it in from the left edge of the screen, and
 * leaves when select or cancel is pressed. LoadContent works out the centered resting Position.
 * Draw moves the texture from fully off-screen to that Position as the transition runs.
 * HandleInput starts a transition to a new main menu screen and plays a menu cue.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;


namespace MasterPiece
{
    /// <summary>
    /// Credits screen that slides in over the menu.
    /// </summary>
    public class CreditsScreen : GameScreen
    {
        /// <summary>
        /// A static initializer, so the texture is loaded once, when the type is first used, and
        /// every credits screen shares it.
        /// </summary>
        public static Texture2D credits = Phibian.Content.Load<Texture2D>("Textures/Credits");

        /// <summary>
        /// Constructor.
        /// </summary>
        public CreditsScreen(ScreenManager screenManager)
            : base(screenManager)
        {
            ScreenManager = screenManager;
            TransitionOnTime = System.TimeSpan.FromSeconds(0.5f);
            TransitionOffTime = System.TimeSpan.FromSeconds(0.5f);
            IsPopup = true;
        }

        public override void LoadContent()
        {
            base.LoadContent();          
            
            // This centers the texture. For example, with a screen width of 1280 and a texture
            // width of 400, X is 640 - 200 = 440.
            Position = new Vector2(ScreenManager.ScreenWidth / 2 - credits.Width / 2, ScreenManager.ScreenHeight / 2 - credits.Height / 2);
        }

        /// <summary>
        /// Returns to the main menu when select (A button) or cancel (B button) is pressed.
        /// </summary>
        public override void HandleInput(GameTime gameTime)
        {
           
            if (InputManager.IsMenuSelect(null) ||
                InputManager.IsMenuCancel(null))
            {
                TransitionOff(new MainMenuScreen(ScreenManager, MainMenuState.MainMenu));
                MasterPiece.AudioManager.PlayCue("menuSelect");
            }
        }

        public override void Draw(GameTime gameTime)
        {
            // When the screen is fully on, TransitionPosition is 0 and transition is 1.
            float transition = 1f- TransitionPosition;

           


            // The X value interpolates from -credits.Width (just off the left edge) to Position.X.
            // For example, with a width of 400 and Position.X of 440, transition 0.5 gives -400 +
            // 0.5 * 840 = 20.
            Vector2 position = new Vector2(-credits.Width + transition * (Position.X + credits.Width), Position.Y);

            MasterPiece.ScreenManager.SpriteBatch.Begin();

            //Draw the sprite at the calculated position
            MasterPiece.ScreenManager.SpriteBatch.Draw(credits, position, Color.White);

            MasterPiece.ScreenManager.SpriteBatch.End();
        }

    }
}
