/*
 * A popup screen that draws a black background and a centred loading image, both faded by the
 * transition position. Update adds up the frame seconds. Once more than LoadTime (2 seconds) has
 * passed and the level is Paused, it moves the level to Intro and transitions to the main menu.
 * Because the state leaves Paused at that point, the switch fires only once unless something
 * returns the level to Paused.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

#endregion

namespace MasterPiece
{
    /// <summary>
    /// The loading screen shows a loading image over a background and,
    /// once the load time has passed, moves on to the main menu.
    /// </summary>
    public class LoadingScreen : GameScreen
    {
        private Texture2D background;
        private Texture2D loading;
        private float elapsed;
        public float elapsedTime
        {
            get { return elapsed; }
            set { elapsed = value; }
        }
        private float loadTime;
        public float LoadTime
        {
            get { return loadTime; }
            set { loadTime = value; }
        }
        #region Initialization

        public LoadingScreen(ScreenManager screenManager)
            : base(screenManager)
        {
            LoadTime = 2;
            ScreenManager = screenManager;
            TransitionOnTime = TimeSpan.FromSeconds(1);
            TransitionOffTime = TimeSpan.FromSeconds(1);
            IsPopup = true;
        }
        public override void LoadContent()
        {
            background = ScreenManager.Content.Load<Texture2D>("Textures/black");
            loading = ScreenManager.Content.Load<Texture2D>("Textures/Loading");
            // Uses integer division, so a 1280-wide screen and a 300-wide image give x = 640 - 150
            // = 490.
            Position = new Vector2(
                ScreenManager.ScreenWidth / 2 - loading.Width / 2,
                ScreenManager.ScreenHeight / 2 - loading.Height / 2);
            base.LoadContent();
        }


        #endregion

        #region Update and Draw


        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            elapsedTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
            // The check is strict, so at exactly 2 seconds it waits one more frame.
            if (elapsedTime > LoadTime)
            {
                // If the level is not Paused the screen stays up and keeps counting until it is.
                if (Level.LevelState == LevelState.Paused)
                {
                    Level.ChangeState(LevelState.Intro);
                    TransitionOff(new MainMenuScreen(ScreenManager, MainMenuState.MainMenu));
                }
            }

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }
        public override void SetActive()
        {
            base.SetActive();
        }

        /// <summary>
        /// Draws the loading screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // TransitionPosition 0 gives full alpha and 1 gives none, so both images fade together
            // during transitions.
            float fade = 1f - TransitionPosition;

            
            // Non-premultiplied blending lets the alpha in the plain white tint fade the textures
            // directly.
            ScreenManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            Rectangle screenRectangle = new Rectangle(0, 0, ScreenManager.ScreenWidth, ScreenManager.ScreenHeight);

            // The source rectangle is the full screen size, starting at the texture's origin.
            ScreenManager.SpriteBatch.Draw(background, new Vector2(0, 0), screenRectangle,
                             new Color(1f, 1f, 1f, fade * 1f));

            ScreenManager.SpriteBatch.Draw(loading, Position, new Color(1f, 1f, 1f, fade * 1f));

            ScreenManager.SpriteBatch.End();
        }
        #endregion
    }
}
