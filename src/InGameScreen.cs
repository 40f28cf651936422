/*
 * The in-play HUD overlay popup. At construction it builds one PlayerHUD per entry in
 * Level.Players and registers itself as Level.InGameScreen. It then forwards LoadContent, Update,
 * Draw and TransitionOff to those HUDs. It also draws the current score multiplier with a drop
 * shadow. HandleInput sends a pause request to Level.PauseGame before running the base input
 * handling.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;


namespace MasterPiece
{
    public class InGameScreen : GameScreen
    {
        /// <summary>
        /// Static, so the flag is shared by every instance. The black texture is loaded by the
        /// first screen only, and later screens reuse it.
        /// </summary>
        static bool ContentLoaded = false;

        static Texture2D background;

        public List<PlayerHUD> playerHUDs = new List<PlayerHUD>();

        public InGameScreen(ScreenManager screenManager)
            : base(screenManager)
        {
            ScreenManager = screenManager;

            // Both transition times are zero, so the overlay appears and disappears without a
            // fade.
            TransitionOnTime = TimeSpan.FromSeconds(0);
            TransitionOffTime = TimeSpan.FromSeconds(0);
            
            PlayerHUD hud;
            // HUDs are only built here, so players added to Level.Players after construction get
            // no HUD on this screen.
            foreach(Player player in Level.Players)
            {
                hud = new PlayerHUD(ScreenManager, player);
                hud.ParentScreen = this;
                playerHUDs.Add(hud);
            }

            Level.InGameScreen = this;
            IsPopup = true;
        }

        public override void LoadContent()
        {
            foreach(PlayerHUD playerHUD in playerHUDs)
            {
                playerHUD.LoadContent();
            }

            base.LoadContent();
            
            if (!ContentLoaded)
            {
                ContentLoaded = true;
                background = MasterPiece.ScreenManager.Content.Load<Texture2D>("Textures/black");
                
            }

        }

        public override void HandleInput(GameTime gameTime)
        {
            PlayerIndex playerIndex;
            // playerIndex tells PauseGame which controller asked for the pause.
            if (InputManager.IsPauseGame(null, out playerIndex))
            {
                Level.PauseGame(playerIndex);
            }

            base.HandleInput(gameTime);
        }


        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            foreach (PlayerHUD playerHUD in playerHUDs)
            {
                playerHUD.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            }

        }


        public override void Draw(GameTime gameTime)
        {
            float transition = 1f - TransitionPosition;
            MasterPiece.ScreenManager.SpriteBatch.Begin();
            // The multiplier is drawn twice: first in black, offset 2 pixels right and down, then
            // in red on top, which gives a shadow. On a 1280x720 screen the red text starts at
            // (610, 570) and the shadow at (612, 572).
            MasterPiece.ScreenManager.SpriteBatch.DrawString(ScreenManager.HUDFont, 'x' + Level.Multiplier.ToString(), new Vector2(ScreenManager.ScreenWidth / 2 - 30 + 2, ScreenManager.ScreenHeight - 150 + 2), Color.Black);
            MasterPiece.ScreenManager.SpriteBatch.DrawString(ScreenManager.HUDFont, 'x' + Level.Multiplier.ToString(), new Vector2(ScreenManager.ScreenWidth / 2 - 30, ScreenManager.ScreenHeight - 150), Color.Red);
            MasterPiece.ScreenManager.SpriteBatch.End();
            // The HUDs draw after this batch has ended, so they go on top of the multiplier text.
            foreach (PlayerHUD playerHUD in playerHUDs)
            {
                playerHUD.Draw(gameTime);
            }

        }

        public override void TransitionOff(GameScreen nextScreen)
        {
            foreach (PlayerHUD playerHUD in playerHUDs)
            {
                // Each HUD is told to transition off with no next screen. Only this screen's own
                // base transition receives nextScreen.
                playerHUD.TransitionOff(null);
            }

            base.TransitionOff(nextScreen);
        }

        public override void ExitScreen()
        {
            base.ExitScreen();
        }

        public void GotoMainMenu()
        {

        }
    }
}
