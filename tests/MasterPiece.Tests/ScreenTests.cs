/*
 * Tests the screen manager's stack and transitions. Helpers read the topmost screen, wait for it
 * to become active, or replace the whole stack. CountingScreen counts its SetActive and ExitScreen
 * calls. The menu tests drive the main menu, credits and pause menu by key presses and wait for
 * the expected screen to be active on top.
 */
using System;
using System.Linq;
using MasterPiece;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace MasterPiece.Tests
{
    [Collection("Game")]
    public class ScreenTests
    {
        readonly GameFixture game;

        public ScreenTests(GameFixture game)
        {
            this.game = game;
        }

        static ScreenManager Manager
        {
            get { return ScreenManager.ScreenManagerInstance; }
        }

        static GameScreen Top
        {
            // The last screen in the list is the topmost; an empty stack throws here.
            get { return Manager.GetScreens().Last(); }
        }

        static bool TopIsActive<T>()
        {
            // A screen reaches Active only once its transition on has finished.
            return Top is T && Top.ScreenState == ScreenState.Active;
        }

        /// <summary>
        /// Leaves only the given screen on the stack.
        /// </summary>
        static void ShowOnly(GameScreen screen)
        {
            foreach (GameScreen other in Manager.GetScreens())
                ScreenManager.RemoveScreen(other);
            ScreenManager.AddScreen(screen);
        }

        /// <summary>
        /// A popup with 0.1 s transitions each way that counts how often it is activated and
        /// exited.
        /// </summary>
        class CountingScreen : GameScreen
        {
            public int Activated, Exited;

            public CountingScreen()
                : base(ScreenManager.ScreenManagerInstance)
            {
                TransitionOnTime = TimeSpan.FromSeconds(0.1);
                TransitionOffTime = TimeSpan.FromSeconds(0.1);
                IsPopup = true;
            }

            public override void SetActive()
            {
                Activated++;
            }

            public override void ExitScreen()
            {
                Exited++;
                // The base call is what starts the screen's transition off.
                base.ExitScreen();
            }
        }

        [Fact]
        public void ScreenTransitionsOnAndOffOnceAndHandsOnToTheNext()
        {
            CountingScreen first = new CountingScreen(), next = new CountingScreen();
            ScreenManager.AddScreen(first);
            game.StepUntil(() => first.ScreenState == ScreenState.Active);
            game.Step(10);
            // Position 0 means fully on, and 1 fully off; ten more frames leave it there and still
            // count one activation.
            Assert.Equal(0, first.TransitionPosition);
            Assert.Equal(1, first.Activated);

            // Handing over to next puts next on the stack once first is gone.
            first.TransitionOff(next);
            game.StepUntil(() => first.ScreenState == ScreenState.Hidden);
            game.Step(10);
            Assert.Equal(1, first.TransitionPosition);
            Assert.Equal(1, first.Exited);
            Assert.DoesNotContain(first, Manager.GetScreens());
            Assert.Contains(next, Manager.GetScreens());
            // Leaves the stack without the leftover screen.
            ScreenManager.RemoveScreen(next);
        }

        [Fact]
        public void MainMenuOpensTheCreditsAndTheyReturnToIt()
        {
            ShowOnly(new MainMenuScreen(Manager, MainMenuState.MainMenu));
            // Down, then Space picks the menu's second entry, the credits.
            game.Press(Keys.Down);
            game.Press(Keys.Space);
            game.StepUntil(TopIsActive<CreditsScreen>);
            game.Press(Keys.Escape);
            game.StepUntil(TopIsActive<MainMenuScreen>);
        }

        [Fact]
        public void PauseMenuResumesTheBattleAndQuitsToTheMainMenu()
        {
            Level.Players.Clear();
            Level.Players.Add(new Player(PlayerIndex.One, SlotNumber.Slot1));
            // Loads the game before the in-game screen is shown.
            Level.LoadGame();
            ShowOnly(new InGameScreen(Manager));
            Level.ChangeState(LevelState.InProgress);
            // Pausing sets Paused at once; the pause menu is a MainMenuScreen.
            game.Press(Keys.P);
            Assert.Equal(LevelState.Paused, Level.LevelState);
            game.StepUntil(TopIsActive<MainMenuScreen>);

            // Space picks the first entry, Resume.
            game.Press(Keys.Space);
            Assert.Equal(LevelState.InProgress, Level.LevelState);
            game.StepUntil(() => Top is InGameScreen);

            // Up from Resume wraps round to Quit.
            game.Press(Keys.P);
            game.Press(Keys.Up);
            game.Press(Keys.Space);
            game.StepUntil(TopIsActive<MainMenuScreen>);
            Assert.DoesNotContain(Level.InGameScreen, Manager.GetScreens());
            // Quitting takes the in-game screen away and sends the level back to the intro.
            Assert.Equal(LevelState.Intro, Level.LevelState);
        }
    }
}
