using System;
using Microsoft.Xna.Framework;

namespace MasterPiece
{
    public class MainMenuScreen : GameScreen
    {
        MainMenuState menuState;

        public MainMenuScreen(ScreenManager screenManager, MainMenuState menuState)
            : base(screenManager)
        {
            this.menuState = menuState;
        }
    }
}
