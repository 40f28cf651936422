/*
 * Three toad kinds numbered 0 to 2; Bruiser is 0 and the default.
 */
namespace MasterPiece
{
    public enum ToadType
    {
        Bruiser,
        Suicide,
        Jumper
    }
}
