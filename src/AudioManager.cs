namespace MasterPiece
{
    public static class AudioManager
    {
        public static void PlayCue(string name)
        {
        }
    }
}
