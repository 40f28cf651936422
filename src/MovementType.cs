/*
 * Five movement kinds numbered 0 to 4; an unassigned value reads as Land.
 */
namespace MasterPiece
{
    public enum MovementType
    {
        Land,
        Ice,
        Grass,
        Stone,
        Brick
    }
}
