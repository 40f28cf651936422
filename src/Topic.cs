/*
 * Three topics numbered 0 to 2; Controls is 0 and the default.
 */
namespace MasterPiece
{
    public enum Topic
    {
        Controls,
        Objective,
        Exit
    }
}
