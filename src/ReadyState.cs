/*
 * Four readiness states numbered 0 to 3; the default is NotReady.
 */
namespace MasterPiece
{
    public enum ReadyState
    {
        NotReady,
        Ready,
        MovingToPad,
        ForwardOnPad
    }
}
