#region Using Statements
using System;
using Microsoft.Xna.Framework;
#endregion

namespace MasterPiece
{
    /// <summary>
    /// A screen is one layer that the ScreenManager stacks. It transitions on when added,
    /// becomes Active, and on TransitionOff slides away, then exits and hands on to the next
    /// screen. The transitions run in Update, so a screen that another screen updates itself
    /// (TopicScreen, PlayerHUD) still reaches its ExitScreen.
    /// </summary>
    public abstract class GameScreen
    {
        public ScreenManager ScreenManager { get; set; }
        public GameScreen ParentScreen { get; set; }
        public TimeSpan TransitionOnTime { get; set; }
        public TimeSpan TransitionOffTime { get; set; }

        /// <summary>
        /// 1 is fully off, 0 fully on.
        /// </summary>
        public float TransitionPosition { get; protected set; }
        public ScreenState ScreenState { get; protected set; }
        public bool IsPopup { get; set; }
        public Vector2 Position;

        GameScreen nextScreen;

        public GameScreen(ScreenManager screenManager)
        {
            ScreenManager = screenManager;
            TransitionPosition = 1;
            ScreenState = ScreenState.TransitionOn;
        }

        public virtual void LoadContent() { }

        public virtual void UnloadContent() { }

        public virtual void HandleInput(GameTime gameTime) { }

        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            if (ScreenState == ScreenState.TransitionOn && UpdateTransition(gameTime, TransitionOnTime, -1))
            {
                ScreenState = ScreenState.Active;
                SetActive();
            }
            else if (ScreenState == ScreenState.TransitionOff && UpdateTransition(gameTime, TransitionOffTime, 1))
            {
                ScreenState = ScreenState.Hidden;
                ExitScreen();
            }
        }

        /// <summary>
        /// Moves TransitionPosition toward 0 (direction -1) or 1 (direction 1); true once there.
        /// </summary>
        bool UpdateTransition(GameTime gameTime, TimeSpan time, int direction)
        {
            float delta = time == TimeSpan.Zero ? 1 :
                (float)(gameTime.ElapsedGameTime.TotalMilliseconds / time.TotalMilliseconds);
            TransitionPosition = MathHelper.Clamp(TransitionPosition + delta * direction, 0, 1);
            return TransitionPosition == (direction < 0 ? 0 : 1);
        }

        public virtual void Draw(GameTime gameTime) { }

        /// <summary>
        /// Runs once, when the transition on ends.
        /// </summary>
        public virtual void SetActive() { }

        public virtual void TransitionOff(GameScreen nextScreen = null)
        {
            this.nextScreen = nextScreen;
            ScreenState = ScreenState.TransitionOff;
        }

        /// <summary>
        /// Runs once, when the transition off ends: removes this screen and adds the next one.
        /// </summary>
        public virtual void ExitScreen()
        {
            ScreenManager.RemoveScreen(this);
            if (nextScreen != null)
                ScreenManager.AddScreen(nextScreen);
        }
    }
}
