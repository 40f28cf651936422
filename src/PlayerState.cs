/*
 * Three player states numbered 0 to 2; Idle is 0 and the default.
 */
namespace MasterPiece
{
    public enum PlayerState
    {
        Idle,
        Swimming,
        Bump
    }
}
