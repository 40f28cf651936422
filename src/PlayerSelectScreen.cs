/*
 * Lobby where controllers join, choose a colour and mark themselves ready before a game.
 * HandleInput first reads each joined player's buttons. Select from any pad then joins through
 * TryAddPlayer, which gives the newcomer a free slot and an unowned player lily pad. Cancel moves
 * a player back from ready, removes them, or with nobody joined returns to the main menu. Once
 * Level.CheckAllReady reports true the game is reset and HowToPlayScreen follows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace MasterPiece
{
    public class PlayerSelectScreen : GameScreen
    {
        /// <summary>
        /// Loaded when the type is first used, through the shared Phibian content manager.
        /// </summary>
        public static Texture2D screenControls = Phibian.Content.Load<Texture2D>("Textures/SelectControls");

        public PlayerSelectScreen(ScreenManager screenManager)
            : base(screenManager)
        {
            this.ScreenManager = screenManager;
            this.TransitionOnTime = TimeSpan.FromSeconds(0.5);
            this.TransitionOffTime = TimeSpan.FromSeconds(0.5);
            this.IsPopup = true;
            Level.ChangeState(LevelState.PlayerSelect);
        }

        public override void LoadContent()
        {
        }

        public override void HandleInput(GameTime gameTime)
        {
            foreach (Player player in Level.Players)
            {
                if (InputManager.IsNewButtonPress(Buttons.A, player.PlayerIndex))
                {
                    // A is checked first, so a player who readies this frame cannot also change
                    // colour in that frame.
                    if (player.ReadyState == ReadyState.NotReady)
                    {
                        player.ReadyState = ReadyState.Ready;
                        player.LillyPad.Body.color = Color.LimeGreen.ToVector3();
                    }
                }
                if (player.ReadyState == ReadyState.NotReady)
                {
                    int colorIndex = 0;
                    if (InputManager.IsNewButtonPress(Buttons.Y, player.PlayerIndex))
                    {
                        // Steps to the next entry of Level.Colors and wraps from the last to the
                        // first; a colour missing from the list gives IndexOf -1 and so moves to
                        // the first entry.
                        colorIndex = Level.Colors.IndexOf(player.Color);
                        if (colorIndex < Level.Colors.Count - 1)
                            colorIndex++;
                        else
                            colorIndex = 0;
                        player.SetColor(Level.Colors[colorIndex]);
                        AudioManager.PlayCue("SprayPaint");
                    }
                }
            }

            PlayerIndex pIndex;
            if (InputManager.IsMenuSelect(null, out pIndex))
            {
                TryAddPlayer(pIndex);
            }
            else if (InputManager.IsMenuCancel(null, out pIndex))
            {
                // With no players Cancel leaves for the main menu, and the loop below then finds
                // nobody.
                if (Level.Players.Count == 0)
                {
                    Level.ChangeState(LevelState.Intro);
                    TransitionOff(new MainMenuScreen(ScreenManager, MainMenuState.MainMenu));
                }
                foreach (Player player in Level.Players)
                {
                    if (player.PlayerIndex == pIndex)
                    {
                        // Cancel undoes one step: Ready goes back to NotReady with a red pad, and
                        // NotReady leaves the game and frees the pad.
                        if (player.ReadyState == ReadyState.Ready)
                        {
                            player.ReadyState = ReadyState.NotReady;
                            player.LillyPad.Body.color = Color.Red.ToVector3();
                        }
                        else if (player.ReadyState == ReadyState.NotReady)
                        {
                            player.LillyPad.Body.color = player.LillyPad.LillyPadColor.ToVector3();
                            player.LillyPad.GoFree();
                            Level.Players.Remove(player);
                            // The break right after Remove matters, since continuing a foreach
                            // over a list that has just changed throws.
                            break;
                        }
                    }
                }
            }

            // Checked every frame; on success every player is moved to ForwardOnPad before help is
            // shown.
            if (Level.CheckAllReady())
            {
                Level.ResetGame();
                foreach (Player player in Level.Players)
                {
                    player.ReadyState = ReadyState.ForwardOnPad;
                }
                TransitionOff(new HowToPlayScreen(ScreenManager));
            }
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void Draw(GameTime gameTime)
        {
            float mxFloat = 1.0f - TransitionPosition;
            ScreenManager.SpriteBatch.Begin();
            ScreenManager.SpriteBatch.Draw(
                screenControls, new Vector2(
                    ScreenManager.ScreenWidth / 2 - screenControls.Width / 2, ScreenManager.ScreenHeight - mxFloat * 150f),
                Color.White);
            ScreenManager.SpriteBatch.End();
        }

        public override void TransitionOff(GameScreen nextScreen)
        {
            base.TransitionOff(nextScreen);
        }

        public override void ExitScreen()
        {
            base.ExitScreen();
        }

        public bool TryAddPlayer(PlayerIndex playerIndex)
        {
            // Gives the joining controller a chance to choose a storage device when none is set.
            if (Phibian.StorageDevice == null)
                Phibian.TryShowStorage(playerIndex);
            foreach (Player player in Level.Players)
            {
                if (player.PlayerIndex == playerIndex)
                    return false;
            }
            // At most four players; a controller already in the game was turned away above.
            if (Level.Players.Count < 4)
            {
                // Takes the lowest unused slot: with Slot1 and Slot3 taken it settles on Slot2.
                // With fewer than four players one of the four slots is free, so the search ends.
                SlotNumber slot = SlotNumber.Slot1;
                bool again = true;
                while (again)
                {
                    again = false;
                    foreach (Player player in Level.Players)
                    {
                        if (player.SlotNumber == slot)
                        {
                            again = true;
                            break;
                        }
                    }
                    if (again)
                    {
                        if (slot == SlotNumber.Slot4)
                            slot = SlotNumber.Slot1;
                        else
                            slot = slot + 1;
                    }
                }

                Player newPlayer = new Player(playerIndex, slot);
                Level.Players.Add(newPlayer);
                LillyPad lillyPad = null;
                foreach (LillyPad pad in Level.LillyPads)
                {
                    if (pad.State == LillyPadState.PlayerPad && pad.Owner == null)
                    {
                        lillyPad = pad;
                        break;
                    }
                }
                // The player is already in Level.Players, so without a free pad they stay joined
                // but the method returns false.
                if (lillyPad != null)
                {
                    newPlayer.MoveToPad(lillyPad);
                    return true;
                }
            }
            return false;
        }
    }
}
