namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageDevice { }
    public sealed class StorageContainer { }
}
