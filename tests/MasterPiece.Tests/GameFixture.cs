using System;
using System.Collections.Generic;
using System.Reflection;
using MasterPiece;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MasterPiece.Tests
{
    /// <summary>
    /// One real game for the whole run (it needs a display: run the tests under xvfb-run),
    /// stepped a frame at a time. Keys are pressed through MonoGame's own keyboard state, which
    /// InputManager reads.
    /// </summary>
    public class GameFixture
    {
        public static Phibian Game;

        /// <summary>
        /// Whether the game, started as a user starts it, reached the main menu.
        /// </summary>
        public static bool StartedToMainMenu;

        static readonly MethodInfo setKeys = typeof(Keyboard).GetMethod("SetKeys", BindingFlags.NonPublic | BindingFlags.Static);

        public GameFixture()
        {
            if (Game == null)
            {
                Environment.SetEnvironmentVariable("MASTERPIECE_STORAGE",
                    System.IO.Path.Combine(System.IO.Path.GetTempPath(), "masterpiece-tests-" + Environment.ProcessId));
                Game = new Phibian();
                for (int i = 0; i < 600 && !StartedToMainMenu; i++)
                {
                    Game.RunOneFrame();
                    StartedToMainMenu = ScreenManager.ScreenManagerInstance.GetScreens()[^1] is MainMenuScreen &&
                        Level.LevelState == LevelState.Intro;
                }
            }
        }

        public void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
                Game.RunOneFrame();
        }

        /// <summary>
        /// Steps until the condition holds; fails after maxFrames.
        /// </summary>
        public void StepUntil(Func<bool> condition, int maxFrames = 600)
        {
            for (int i = 0; i < maxFrames && !condition(); i++)
                Game.RunOneFrame();
            Assert.True(condition(), "condition not reached in " + maxFrames + " frames");
        }

        /// <summary>
        /// Holds the keys down for a couple of frames, then lets them go.
        /// </summary>
        public void Press(params Keys[] keys)
        {
            setKeys.Invoke(null, new object[] { new List<Keys>(keys) });
            Step(2);
            setKeys.Invoke(null, new object[] { new List<Keys>() });
            Step(2);
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture> { }
}
