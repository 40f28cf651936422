/*
 * Pop-up help screen that pages between topics, each shown by a child TopicScreen that this screen
 * owns, updates and draws over its own backdrop. HandleInput only records the chosen Topic and
 * tells the current TopicScreen to transition off. SwitchTopics acts on that choice: it builds a
 * new TopicScreen, or for Exit leaves to the pause menu or the war room, depending on the level
 * state that SetActive left in place. Textures and the HasSeenAll flag are static, so they persist
 * across instances.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace MasterPiece
{
    public class HowToPlayScreen : GameScreen
    {
        /// <summary>
        /// The first instance loads the textures and later instances reuse them.
        /// </summary>
        public static bool ContentsLoaded = false;
        /// <summary>
        /// Set the first time SwitchTopics builds a topic page; until then Select jumps to
        /// Objective instead of exiting.
        /// </summary>
        public static bool HasSeenAll = false;
        public static Texture2D background;
        public static Texture2D acontinue;
        public static Texture2D arrows;


        private Topic Topic { get; set; }
        public TopicScreen TopicScreen { get; set; }
        private string topic;

        public HowToPlayScreen(ScreenManager screenManager)
            : base(screenManager)
        {
            this.ScreenManager = screenManager;
            this.TransitionOnTime = TimeSpan.FromSeconds(1);
            this.TransitionOffTime = TimeSpan.FromSeconds(0.5);
            this.Topic = Topic.Controls;
            this.topic = "Controls";
            
            IsPopup = true;
        }

        public override void LoadContent()
        {
            if (!ContentsLoaded)
            {
                background = ScreenManager.Content.Load<Texture2D>("Textures/black");
                arrows = ScreenManager.Content.Load<Texture2D>("Textures/About_Arrows");
                acontinue = ScreenManager.Content.Load<Texture2D>("Textures/AContinue");
                ContentsLoaded = true;
            }
            Position = new Vector2(
                ScreenManager.ScreenWidth / 2,
                ScreenManager.ScreenHeight / 2);
            base.LoadContent();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            if (TopicScreen != null)
            {
                TopicScreen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            }
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void HandleInput(GameTime gameTime)
        {
            // Input is ignored until SetActive has created the first TopicScreen.
            if (TopicScreen == null)
                return;

            if (InputManager.IsMenuLeft(null))
            {
                AudioManager.PlayCue("menuSelect");
                // Paging wraps on the enum's integer values: stepping below zero lands on
                // Objective and stepping past Objective lands on Controls, so paging never reaches
                // Exit.
                this.Topic = this.Topic - 1;
                if (this.Topic < 0)
                {
                    this.Topic = Topic.Objective; 
                }
                this.TopicScreen.TransitionOff(null);

            }
            else if (InputManager.IsMenuRight(null))
            {
                AudioManager.PlayCue("menuSelect");
                this.Topic = this.Topic + 1;

                if ((int)this.Topic > ((int)Topic.Objective))
                {
                    this.Topic = Topic.Controls; 
                }
                this.TopicScreen.TransitionOff(null);

            }

            // Checked after the arrows, so a Select in the same frame overrides any page change.
            if (InputManager.IsMenuSelect(null))
            {
                if (HasSeenAll)
                {
                    AudioManager.PlayCue("menuSelect");
                    this.Topic = Topic.Exit;
                    this.TopicScreen.TransitionOff(null);
                }
                else
                {
                    this.Topic = Topic.Objective;
                    this.TopicScreen.TransitionOff(null);
                }
            }
        }

        public void SwitchTopics()
        {
            // LevelState is still Paused only if help was opened from the pause menu, because
            // SetActive never overwrites Paused.
            if (this.Topic == Topic.Exit)
            {
                if (Level.LevelState == LevelState.Paused)
                {
                    TransitionOff(new MainMenuScreen(
                        this.ScreenManager,
                        MainMenuState.PauseMenu));
                }
                else
                {
                    TransitionOff(new WarRoom(
                        this.ScreenManager,
                        WarState.AssignMaps));
                }
            }
            else
            {
                HasSeenAll = true;
                TopicScreen = new TopicScreen(ScreenManager, Topic);
                TopicScreen.ParentScreen = this;
            }
        }

        public override void SetActive()
        {
            if (Level.LevelState != LevelState.Paused)
                Level.LevelState = LevelState.HowToPlay;
            // Always restarts at Controls with a fresh child screen.
            this.TopicScreen = new TopicScreen(ScreenManager, Topic.Controls);
            TopicScreen.ParentScreen = this;
            base.SetActive();
        }

        public override void Draw(GameTime gameTime)
        {

            // mxFloat rises from 0 to 1 as the screen comes in; at 0.5 the arrows sit at y 30 and
            // the title at y 10, ending at 90 and 70.
            float mxFloat = 1.0f - TransitionPosition;

            ScreenManager.SpriteBatch.Begin();
            Color color = Color.White;
            // Only the background fades in; the arrows, title and prompt are drawn opaque and
            // slide into place.
            if (this.ScreenState == ScreenState.TransitionOn)
            {
                color = new Color(1.0f, 1.0f, 1.0f, mxFloat * 1.0f);
            }

            // Exit has no case, so while leaving the label keeps the last topic name.
            switch (this.Topic)
            {
                case Topic.Controls:
                    this.topic = "Controls";
                    break;

                case Topic.Objective:
                    this.topic = "Objective";
                    break;
            }
            
            
            Rectangle screenRectangle = new Rectangle(0, 0,ScreenManager.ScreenWidth,
                                         ScreenManager.ScreenHeight);
            
            ScreenManager.SpriteBatch.Draw(background, new Vector2(0, 0), screenRectangle, color);
            ScreenManager.SpriteBatch.Draw(
                           arrows, new Vector2(
                               ScreenManager.ScreenWidth / 2 - arrows.Width / 2,
                               -30.0f + 120f * mxFloat),
                           Color.White);
            ScreenManager.SpriteBatch.DrawString(
                ScreenManager.HUDFont, topic,
                new Vector2
                    (ScreenManager.ScreenWidth / 2 - 
                        ScreenManager.HUDFont.MeasureString(topic).X / 2,
                        -50 + mxFloat * 120),
                        Color.White);
            // The continue prompt rises from the bottom edge to 120 pixels above it.
            ScreenManager.SpriteBatch.Draw(
                           acontinue, new Vector2(
                               ScreenManager.ScreenWidth / 2 - acontinue.Width / 2, 
                               ScreenManager.ScreenHeight - 120f * mxFloat),
                           Color.White);
            ScreenManager.SpriteBatch.End();
            // The topic page is drawn after this batch ends, so it lands on top of the frame.
            if (TopicScreen != null)
            {
                TopicScreen.Draw(gameTime);
            }
        }
    }
}
