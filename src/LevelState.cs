/*
 * Enum of level states numbered 0 to 7 in declaration order, so an unassigned field reads as
 * Intro.
 */
namespace MasterPiece
{
    public enum LevelState
    {
        Intro,
        PlayerSelect,
        HowToPlay,
        PlayerDropOff,
        InProgress,
        Paused,
        ClearingStage,
        WarRoom
    }
}
