namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide { }
}
