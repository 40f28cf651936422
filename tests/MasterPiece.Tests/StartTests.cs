/*
 * Checks that the shared fixture's start-up, run as a user starts the game, reached the main menu.
 */
using Xunit;

namespace MasterPiece.Tests
{
    [Collection("Game")]
    public class StartTests
    {
        public StartTests(GameFixture game) { }

        [Fact]
        public void LoadingScreenHandsOnToTheMainMenu()
        {
            Assert.True(GameFixture.StartedToMainMenu);
        }
    }
}
