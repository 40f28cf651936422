namespace MasterPiece
{
    /// <summary>
    /// A thrown weapon that toad warriors dodge; nothing in the game throws one yet.
    /// </summary>
    public class Boomerang : PickUp
    {
        public Boomerang()
            : base(PickUpType.Boomerang, null)
        {
        }
    }
}
