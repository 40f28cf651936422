/*
 * Five storage steps numbered 0 to 4; None is 0 and the default.
 */
namespace MasterPiece
{
    public enum StorageState
    {
        None,
        ShowSelector,
        OpenContainer,
        Load,
        Save
    }
}
