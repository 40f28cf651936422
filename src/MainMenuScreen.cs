using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MasterPiece
{
    /// <summary>
    /// A list of text entries, moved through with up and down and chosen with A. As the main
    /// menu it starts the game, shows the credits or exits; as the pause menu it resumes the
    /// battle, shows how to play or quits to the main menu.
    /// </summary>
    public class MainMenuScreen : GameScreen
    {
        MainMenuState menuState;
        string[] entries;
        int selected;

        public MainMenuScreen(ScreenManager screenManager, MainMenuState menuState)
            : base(screenManager)
        {
            this.menuState = menuState;
            ScreenManager = screenManager;
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            IsPopup = true;
            if (menuState == MainMenuState.MainMenu)
                entries = new[] { "Start Game", "Credits", "Exit" };
            else
                entries = new[] { "Resume", "How To Play", "Quit" };
        }

        public override void LoadContent()
        {
            // The list is centred on screen.
            Position = new Vector2(ScreenManager.ScreenWidth / 2,
                ScreenManager.ScreenHeight / 2 - entries.Length * ScreenManager.HUDFont.LineSpacing / 2);
            base.LoadContent();
        }

        public override void HandleInput(GameTime gameTime)
        {
            // Up and down wrap around the ends of the list.
            if (InputManager.IsMenuUp(null))
                selected = (selected + entries.Length - 1) % entries.Length;
            else if (InputManager.IsMenuDown(null))
                selected = (selected + 1) % entries.Length;

            if (InputManager.IsMenuSelect(null))
            {
                AudioManager.PlayCue("menuSelect");
                if (menuState == MainMenuState.MainMenu)
                {
                    if (selected == 0)
                        TransitionOff(new PlayerSelectScreen(ScreenManager));
                    else if (selected == 1)
                        TransitionOff(new CreditsScreen(ScreenManager));
                    else
                        ScreenManager.ScreenManagerInstance.Game.Exit();
                }
                else
                {
                    if (selected == 0)
                    {
                        Level.ChangeState(LevelState.InProgress);
                        TransitionOff();
                    }
                    else if (selected == 1)
                    {
                        // The level stays Paused, so the guide comes back to this menu.
                        TransitionOff(new HowToPlayScreen(ScreenManager));
                    }
                    else
                    {
                        Level.InGameScreen.TransitionOff(null);
                        Level.ChangeState(LevelState.Intro);
                        Level.GoToIntro();
                        TransitionOff(new MainMenuScreen(ScreenManager, MainMenuState.MainMenu));
                    }
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            // The entries fade in while rising 100 pixels into place.
            float transition = 1f - TransitionPosition;
            SpriteFont font = ScreenManager.HUDFont;

            ScreenManager.SpriteBatch.Begin();
            for (int i = 0; i < entries.Length; i++)
            {
                Vector2 position = new Vector2(Position.X - font.MeasureString(entries[i]).X / 2,
                    Position.Y + i * font.LineSpacing + TransitionPosition * 100);
                Color color = i == selected ? Color.Yellow : Color.White;
                // A black copy 2 pixels down and right gives the text a drop shadow.
                ScreenManager.SpriteBatch.DrawString(font, entries[i], position + new Vector2(2), Color.Black * transition);
                ScreenManager.SpriteBatch.DrawString(font, entries[i], position, color * transition);
            }
            ScreenManager.SpriteBatch.End();
        }
    }
}
