/*
 * Two menu states: MainMenu is 0 and the default, and PauseMenu is 1.
 */
namespace MasterPiece
{
    public enum MainMenuState
    {
        MainMenu,
        PauseMenu
    }
}
