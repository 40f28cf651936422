/*
 * Shows a popup screen with one help image picked by topic, sliding it between the left edge and
 * the screen's centre as the screen transitions. The constructor stores the topic and then calls
 * LoadContent, which loads the texture and works out the centred Position that Draw uses as the
 * slide target. On exit it asks the parent HowToPlayScreen to switch topics before the base exit
 * runs.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;

namespace MasterPiece
{
    public class TopicScreen : GameScreen
    {
        Texture2D TopicTexture;

        Topic topic;
        private Topic Topic
        {
            get { return topic; }
            set { topic = value; }
        }

        public TopicScreen(ScreenManager screenManager, Topic topic)
            : base(screenManager)
        {
            ScreenManager = screenManager;

            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            Topic = topic;

            IsPopup = true;

            // This call comes after Topic is assigned because the switch in LoadContent reads it.
            LoadContent();
        }

        public override void LoadContent()
        {
            switch (Topic)
            {
                case Topic.Controls:
                    TopicTexture = ScreenManager.Content.Load<Texture2D>("Textures/About_Controls");
                    break;
                case Topic.Objective:
                    TopicTexture = ScreenManager.Content.Load<Texture2D>("Textures/About_Objective");
                    break;
                default:
                    break;
            }

            // Centres the texture; for example, an 800x480 screen and a 400x300 texture give
            // Position (200, 90).
            Position = new Vector2(ScreenManager.ScreenWidth / 2 - TopicTexture.Width / 2,
                ScreenManager.ScreenHeight / 2 - TopicTexture.Height / 2);

            base.LoadContent();
        }

        /// <summary>
        /// ParentScreen is cast to HowToPlayScreen, so this popup expects to be opened from that
        /// screen.
        /// </summary>
        public override void ExitScreen()
        {
           ((HowToPlayScreen)ParentScreen).SwitchTopics();

            base.ExitScreen();

        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void Draw(GameTime gameTime)
        {
            // The offset runs from 0 to 1 as TransitionPosition falls from 1 to 0. With width 400
            // and Position.X 200, x goes from -400 (fully off the left edge) to 200.
            float transitionOffset = 1 - TransitionPosition;
            ScreenManager.SpriteBatch.Begin();
            ScreenManager.SpriteBatch.Draw(TopicTexture,
                                           new Vector2(-TopicTexture.Width + transitionOffset * (Position.X + TopicTexture.Width), Position.Y),
                                           Color.White);
            ScreenManager.SpriteBatch.End();
        }
    }
}
