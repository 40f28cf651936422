/*
 * Draws one player's score and an animated health bar in the screen corner chosen by the player's
 * slot. The constructor binds the HUD to a player and that player's slot, and LoadContent places
 * it. Each frame, Draw reads the player's DisplayScore, Health and MaxHealth and eases the bar
 * toward the current health.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion

namespace MasterPiece
{
    /// <summary>
    /// Contains the In game HUD.
    /// </summary>
    public class PlayerHUD : GameScreen
    {
        #region Fields

        /// <summary>
        /// Which slot to draw for.
        /// </summary>
        public SlotNumber SlotNumber;

        #region Fields



        #region Fields



        /// <summary>
        /// This texture is shared by every HUD and loaded once. LoadContent must run before Draw,
        /// because the bar's size and position come from it.
        /// </summary>
        static Texture2D healthBar;

        #region Initialize

        HUDState hudState;
        public HUDState HUDState
        {
            get { return hudState; }
            set { hudState = value; }
        }


        public Player Player = null;


        #endregion



        #region Fields


        /// <summary>
        /// The width shown on the last frame. It starts at 0, so the bar grows in when the HUD
        /// first appears.
        /// </summary>
        float curWidth = 0;
        Rectangle healthRect = new Rectangle();


        #endregion

        #endregion

        #endregion

        #region Initialization


        /// <summary>
        /// Animates for 0.5 Seconds transitioning on and off.
        /// 
        /// Set as Popup.
        /// </summary>
        public PlayerHUD(ScreenManager screenManager, Player player) : base(screenManager)
        {
            this.ScreenManager = screenManager;
            this.Player = player;
            this.SlotNumber = player.SlotNumber;
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            IsPopup = true;
        }

        static bool ContentLoaded = false;


        /// <summary>
        /// Loads the Game HUD
        /// </summary>
        public override void LoadContent()
        {
            if (ContentLoaded == false)
            {
                ContentLoaded = true;
                healthBar = ScreenManager.Content.Load<Texture2D>(@"Textures/HealthBar");
            }
            // The rectangle starts at the full texture size, and Draw then changes only its width.
            healthRect.Height = healthBar.Height;
            healthRect.Width = healthBar.Width;
            // Slots 1 and 3 sit 80 pixels from the left, while slots 2 and 4 end 80 pixels from
            // the right. Slots 1 and 2 are 100 pixels above the bottom, and 3 and 4 sit at Y 100.
            // For example, a 1280-wide screen and a 200-wide bar put slot 2 at X 1000.
            switch (SlotNumber)
            {
                case SlotNumber.Slot1:
                    Position.X = 80;
                    Position.Y = ScreenManager.ScreenHeight - 100;
                    break;
                case SlotNumber.Slot2:
                    Position.X = ScreenManager.ScreenWidth - 80 - healthBar.Width;
                    Position.Y = ScreenManager.ScreenHeight - 100;
                    break;
                case SlotNumber.Slot3:
                    Position.X = 80;
                    Position.Y = 100;
                    break;
                case SlotNumber.Slot4:
                    Position.X = ScreenManager.ScreenWidth - 80 - healthBar.Width;
                    Position.Y = 100;
                    break;
            }
            healthRect.X = (int)Position.X;
            healthRect.Y = (int)Position.Y;
        }

        #endregion

        #region Update and Handle Input


        /// <summary>
        /// Updates the HUD screen.
        /// </summary>
        public override void Update(GameTime gameTime,
                                        bool otherScreenHasFocus,
                                        bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }


        #endregion

        #region Draw



        /// <summary>
        /// Draws the HUD.
        /// Includes the player's score and health bar.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            ScreenManager.SpriteBatch.Begin();

            float transitionOffset = (1f - TransitionPosition);

            // Bottom slots print the score 55 pixels above the bar and top slots 25 pixels below
            // it. Each score is drawn first in black, 2 pixels down and right, as a shadow.
            if ((SlotNumber == SlotNumber.Slot1) || (SlotNumber == SlotNumber.Slot2))
            {
                ScreenManager.SpriteBatch.DrawString(ScreenManager.HUDFont,
            this.Player.DisplayScore.ToString(),
            new Vector2(Position.X + 2, Position.Y - 55 + 2),
            Color.Black);
                ScreenManager.SpriteBatch.DrawString(ScreenManager.HUDFont,
                    this.Player.DisplayScore.ToString(),
                        new Vector2(Position.X, Position.Y - 55),
                        this.Player.Color);
            }
            else
            {
                ScreenManager.SpriteBatch.DrawString(ScreenManager.HUDFont,
                    this.Player.DisplayScore.ToString(),
                    new Vector2(Position.X+ 2, Position.Y + 25 + 2),
                    Color.Black);
                ScreenManager.SpriteBatch.DrawString(ScreenManager.HUDFont,
                    this.Player.DisplayScore.ToString(),
                        new Vector2(Position.X, Position.Y + 25),
                        this.Player.Color);
            }

            // The target width is proportional to health: a 200-wide bar at 30 of 100 health gives
            // 60.
            float newWidth = (float)healthBar.Width * Player.Health / Player.MaxHealth;

            // curWidth moves toward the target at 40 pixels per second and is clamped so it never
            // overshoots; shrinking from 200 to 60 takes 3.5 seconds.
            if (newWidth < curWidth)
            {
                curWidth -= 40 * (float)gameTime.ElapsedGameTime.TotalSeconds;
                if (newWidth > curWidth) curWidth = newWidth;
            }
            else if (newWidth > curWidth)
            {
                curWidth += 40 * (float)gameTime.ElapsedGameTime.TotalSeconds;
                if (newWidth < curWidth) curWidth = newWidth;
            }
            healthRect.Width = (int)curWidth;
            // Drawing into the rectangle stretches the texture to curWidth rather than cropping
            // it.
            ScreenManager.SpriteBatch.Draw(healthBar, healthRect, Color.White);
            ScreenManager.SpriteBatch.End();
        }

        
        #endregion

        #endregion
    }
}
