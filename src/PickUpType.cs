/*
 * Ten pickup kinds follow None, which is 0 and so the default for any unassigned value.
 */
namespace MasterPiece
{
    public enum PickUpType
    {
        None,
        Bomb,
        MachineGun,
        Torpedo,
        RocketLauncher,
        Spear,
        Boomerang,
        Egg,
        Multiplier,
        Tomahawk,
        LargeRipple
    }
}
