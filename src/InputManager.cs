/*
 * Keeps this frame's and last frame's state of each of the four pads, so Update must run once a
 * frame before any query: a new press is down in currentStates and up in lastStates. After the
 * pads are read, the keyboard is merged into player one's state, and each menu query passes
 * through IsNewButtonPress, which either checks one controlling player or scans all four. Update
 * also counts down the rumble timers that Rumble_Player starts and stops each pad's vibration when
 * its time runs out.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
#endregion

namespace MasterPiece
{
    /// <summary>
    /// Reads the four gamepads once a frame. The keyboard stands in for player one's pad:
    /// arrows are the left thumbstick and the D-pad, Space and Enter are A, Escape is B, X is X,
    /// Y is Y, P is Start and Backspace is Back. A null player index means any pad.
    /// </summary>
    public static class InputManager
    {
        /// <summary>
        /// Indexed by the PlayerIndex cast to int, 0 to 3; lastStates holds the previous frame's
        /// copy of currentStates.
        /// </summary>
        static GamePadState[] currentStates = new GamePadState[4];
        static GamePadState[] lastStates = new GamePadState[4];
        /// <summary>
        /// Seconds of vibration left for each pad; zero or less means no timer is running.
        /// </summary>
        static float[] rumbleSeconds = new float[4];

        public static void Update(GameTime gameTime)
        {
            for (int i = 0; i < 4; i++)
            {
                // The copy has to come before the new read, or the two frames would match and no
                // press would ever count as new.
                lastStates[i] = currentStates[i];
                currentStates[i] = GamePad.GetState((PlayerIndex)i);

                if (rumbleSeconds[i] > 0)
                {
                    rumbleSeconds[i] -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                    // Vibration is stopped only on the frame the timer crosses zero, since the
                    // timer then stays at or below zero. For example, 0.5 seconds at 60 frames a
                    // second lasts about 30 frames.
                    if (rumbleSeconds[i] <= 0)
                        GamePad.SetVibration((PlayerIndex)i, 0, 0);
                }
            }
            // Merged after the loop, so next frame's lastStates[0] already holds the keys and a
            // held key counts as a new press only once.
            currentStates[0] = AddKeyboard(currentStates[0], Keyboard.GetState());
        }

        /// <summary>
        /// Player one's pad with the keyboard's keys pressed on it.
        /// </summary>
        static GamePadState AddKeyboard(GamePadState pad, KeyboardState keys)
        {
            // Only these six buttons carry over from the real pad; any other button it reports is
            // left out of the merged state.
            Buttons buttons = 0;
            foreach (Buttons button in new[] { Buttons.A, Buttons.B, Buttons.X, Buttons.Y, Buttons.Start, Buttons.Back })
                if (pad.IsButtonDown(button))
                    buttons |= button;
            if (keys.IsKeyDown(Keys.Space) || keys.IsKeyDown(Keys.Enter)) buttons |= Buttons.A;
            if (keys.IsKeyDown(Keys.Escape)) buttons |= Buttons.B;
            if (keys.IsKeyDown(Keys.X)) buttons |= Buttons.X;
            if (keys.IsKeyDown(Keys.Y)) buttons |= Buttons.Y;
            if (keys.IsKeyDown(Keys.P)) buttons |= Buttons.Start;
            if (keys.IsKeyDown(Keys.Back)) buttons |= Buttons.Back;

            bool up = keys.IsKeyDown(Keys.Up), down = keys.IsKeyDown(Keys.Down);
            bool left = keys.IsKeyDown(Keys.Left), right = keys.IsKeyDown(Keys.Right);
            // Each arrow key adds 1 to its axis, so Left and Right together cancel out. A stick at
            // (0.6, 0) with Right held gives (1.6, 0), which the clamp below brings to (1, 0).
            Vector2 stick = pad.ThumbSticks.Left + new Vector2((right ? 1 : 0) - (left ? 1 : 0), (up ? 1 : 0) - (down ? 1 : 0));
            stick = Vector2.Clamp(stick, -Vector2.One, Vector2.One);

            // The right stick and the triggers pass through unchanged, and a D-pad direction is
            // pressed if either its key or the pad's own D-pad is pressed.
            return new GamePadState(
                new GamePadThumbSticks(stick, pad.ThumbSticks.Right),
                pad.Triggers,
                new GamePadButtons(buttons),
                new GamePadDPad(
                    Pressed(up || pad.DPad.Up == ButtonState.Pressed),
                    Pressed(down || pad.DPad.Down == ButtonState.Pressed),
                    Pressed(left || pad.DPad.Left == ButtonState.Pressed),
                    Pressed(right || pad.DPad.Right == ButtonState.Pressed)));
        }

        static ButtonState Pressed(bool down)
        {
            return down ? ButtonState.Pressed : ButtonState.Released;
        }

        /// <summary>
        /// This frame's state of a player's pad.
        /// </summary>
        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            return currentStates[(int)playerIndex];
        }

        /// <summary>
        /// Down this frame and up the last.
        /// </summary>
        public static bool IsNewButtonPress(Buttons button, PlayerIndex playerIndex)
        {
            // Before the first Update both states are defaults, so this is false.
            return currentStates[(int)playerIndex].IsButtonDown(button) &&
                lastStates[(int)playerIndex].IsButtonUp(button);
        }

        public static bool IsNewButtonPress(Buttons button, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            // Pads are checked in order from One to Four, and the first match is reported in
            // playerIndex.
            for (int i = 0; i < 4; i++)
            {
                playerIndex = (PlayerIndex)i;
                if ((controllingPlayer == null || controllingPlayer == playerIndex) &&
                    IsNewButtonPress(button, playerIndex))
                    return true;
            }
            // With no press, playerIndex still gets a defined value: the controlling player, or
            // One when any pad was allowed.
            playerIndex = controllingPlayer ?? PlayerIndex.One;
            return false;
        }

        static bool IsAnyNewPress(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex, params Buttons[] buttons)
        {
            // Buttons are tried in the order given, and the first new press decides both the
            // result and playerIndex.
            foreach (Buttons button in buttons)
                if (IsNewButtonPress(button, controllingPlayer, out playerIndex))
                    return true;
            playerIndex = controllingPlayer ?? PlayerIndex.One;
            return false;
        }

        public static bool IsMenuSelect()
        {
            return IsMenuSelect(null);
        }

        public static bool IsMenuSelect(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return IsMenuSelect(controllingPlayer, out playerIndex);
        }

        public static bool IsMenuSelect(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsNewButtonPress(Buttons.A, controllingPlayer, out playerIndex);
        }

        public static bool IsMenuCancel(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return IsMenuCancel(controllingPlayer, out playerIndex);
        }

        public static bool IsMenuCancel(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            // Back cancels as well as B.
            return IsAnyNewPress(controllingPlayer, out playerIndex, Buttons.B, Buttons.Back);
        }

        public static bool IsMenuUp(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return IsAnyNewPress(controllingPlayer, out playerIndex, Buttons.DPadUp, Buttons.LeftThumbstickUp);
        }

        public static bool IsMenuDown(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return IsAnyNewPress(controllingPlayer, out playerIndex, Buttons.DPadDown, Buttons.LeftThumbstickDown);
        }

        public static bool IsMenuLeft(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return IsAnyNewPress(controllingPlayer, out playerIndex, Buttons.DPadLeft, Buttons.LeftThumbstickLeft);
        }

        public static bool IsMenuRight(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return IsAnyNewPress(controllingPlayer, out playerIndex, Buttons.DPadRight, Buttons.LeftThumbstickRight);
        }

        public static bool IsPauseGame(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsNewButtonPress(Buttons.Start, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// Vibrates the player's pad for the given seconds, then stops it.
        /// </summary>
        public static void Rumble_Player(Player player, float strength, float seconds)
        {
            // Both motors get the same strength. A later call replaces the time left, and Update
            // turns the vibration off once that time runs out.
            GamePad.SetVibration(player.PlayerIndex, strength, strength);
            rumbleSeconds[(int)player.PlayerIndex] = seconds;
        }
    }
}
