using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.Audio;

namespace MasterPiece
{
    /// <summary>
    /// Plays the game's sound cues. Each cue is a PCM WAV file, Content/Sounds/&lt;name&gt;.wav
    /// next to the executable, loaded on first use and kept for later plays.
    /// </summary>
    public static class AudioManager
    {
        static readonly Dictionary<string, SoundEffect> sounds = new Dictionary<string, SoundEffect>();

        public static void PlayCue(string name)
        {
            if (!sounds.TryGetValue(name, out SoundEffect sound))
            {
                string path = Path.Combine(AppContext.BaseDirectory, "Content", "Sounds", name + ".wav");
                using (FileStream stream = File.OpenRead(path))
                    sound = SoundEffect.FromStream(stream);
                sounds[name] = sound;
            }
            sound.Play();
        }
    }
}
