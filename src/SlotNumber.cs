/*
 * Slot1 through Slot4 hold values 0 to 3, so the default is Slot1.
 */
namespace MasterPiece
{
    public enum SlotNumber
    {
        Slot1,
        Slot2,
        Slot3,
        Slot4,
    }
}
