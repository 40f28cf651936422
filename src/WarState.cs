/*
 * Six war states numbered 0 to 5; the default is AssignMaps.
 */
namespace MasterPiece
{
    public enum WarState
    {
        AssignMaps,
        PlayerSelect,
        EndTurn,
        Quit,
        AtWar,
        Reset
    }
}
