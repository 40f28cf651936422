/*
 * Four screen states numbered 0 to 3 in declaration order; the default is TransitionOn.
 */
namespace MasterPiece
{
    public enum ScreenState
    {
        TransitionOn,
        Active,
        TransitionOff,
        Hidden
    }
}
