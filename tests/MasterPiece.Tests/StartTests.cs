using System.Linq;
using Xunit;

namespace MasterPiece.Tests
{
    [Collection("Game")]
    public class StartTests
    {
        readonly GameFixture game;

        public StartTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void LoadingScreenHandsOnToTheMainMenu()
        {
            game.StepUntil(() => ScreenManager.ScreenManagerInstance.GetScreens().LastOrDefault() is MainMenuScreen);
            Assert.Equal(LevelState.Intro, Level.LevelState);
        }
    }
}
