/*
 * Two pad states: Normal is 0 and the default, and PlayerPad is 1.
 */
namespace MasterPiece
{
    public enum LillyPadState
    {
        Normal,
        PlayerPad
    }
}
