/*
 * A popup shown before a stage begins. It draws "Level N" centered over a black background, with
 * both fading by the transition. Update counts elapsed seconds. Once LoadTime (2 by default) has
 * passed while the screen is Active, it loads the game, puts the level into PlayerDropOff and
 * transitions off to a new InGameScreen.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace MasterPiece
{
    public class StageStartScreen : GameScreen
    {
        /// <summary>
        /// Counts seconds from the first Update, including the transition-on time.
        /// </summary>
        public float elapsedTime { get; set; }
        public float LoadTime { get; set; }
        Texture2D background;
        Texture2D loading;

        string levelText;

        public StageStartScreen(ScreenManager screenManager) : base(screenManager) 
        {
            LoadTime = 2f;
            ScreenManager = screenManager;
            TransitionOnTime = TimeSpan.FromSeconds(1);
            TransitionOffTime = TimeSpan.FromSeconds(1);
            IsPopup = true;
        }

        public override void LoadContent()
        {
            background = MasterPiece.ScreenManager.Content.Load<Texture2D>("Textures/black");
            
            levelText = "Level " + Level.CurrentLevel.ToString();
            Vector2 dimension = MasterPiece.ScreenManager.HUDFont.MeasureString(levelText);
            // Centers the level text using its measured size. For example, text 200 by 40 on a
            // 1280x720 screen sits at (540, 340).
            Position = new Vector2(MasterPiece.ScreenManager.ScreenWidth / 2 - (dimension.X / 2), MasterPiece.ScreenManager.ScreenHeight / 2 - (dimension.Y / 2));
            base.LoadContent();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            elapsedTime += (float)gameTime.ElapsedGameTime.TotalSeconds;

            // The ScreenState check stops this from running while the screen is not Active. At 60
            // frames per second, elapsedTime passes 2 after about 121 frames.
            if (elapsedTime > LoadTime && (ScreenState == ScreenState.Active))
            {
                Level.LoadGame();
                Level.ChangeState(LevelState.PlayerDropOff);
                TransitionOff(new InGameScreen(ScreenManager));               
            }
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }


        public override void SetActive()
        {
            base.SetActive();
        }

        public override void Draw(GameTime gameTime)
        {
            float transition = 1f - TransitionPosition;
            // NonPremultiplied blending lets the straight-alpha colors below fade the texture and
            // text by transition.
            MasterPiece.ScreenManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            Rectangle screenArea = new Rectangle(0, 0, MasterPiece.ScreenManager.ScreenWidth, MasterPiece.ScreenManager.ScreenHeight);
            // screenArea is used as the source rectangle, so the black texture covers the whole
            // screen starting at (0, 0). At transition 0.5, the background and text are half
            // opaque.
            MasterPiece.ScreenManager.SpriteBatch.Draw(background, new Vector2(0, 0), screenArea, new Color(1f, 1f, 1f, transition * 1f));

            MasterPiece.ScreenManager.SpriteBatch.DrawString(ScreenManager.HUDFont, levelText, Position, new Color(1f, 1f, 1f, transition * 1f));
            MasterPiece.ScreenManager.SpriteBatch.End();
        }
    }
}
