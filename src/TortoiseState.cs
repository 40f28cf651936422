/*
 * Three tortoise states numbered 0 to 2; Normal is 0 and the default.
 */
namespace MasterPiece
{
    public enum TortoiseState
    {
        Normal,
        Dead,
        Spawning
    }
}
