// Stand-in for XNA 4.0's Microsoft.Xna.Framework.GamerServices.Guide, which MonoGame does not
// have. IsTrialMode is the game's purchase check: there is no store here, so the game is always
// unpaid and runs as a trial. Only a test's own call may set it.
namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        public static bool IsTrialMode { get; internal set; } = true;
    }
}
