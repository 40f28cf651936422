/*
 * Sets up a particle system for grass blades: up to 100 particles, each living 30 seconds, all at
 * a fixed size of 3, blended additively in colours between Honeydew and GreenYellow.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
#endregion

namespace MasterPiece
{
    /// <summary>
    /// Custom particle system for creating a grass effect.
    /// </summary>
    class GrassSystem : ParticleSystem
    {
        public GrassSystem()
        {
        }

        /// <summary>
        /// Helper for initializing the particle system settings.
        /// </summary>
        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "Grass";
            settings.MaxParticles = 100;

            // Zero duration randomness and equal minimum and maximum sizes give every blade the
            // same lifetime and the same size from start to end.
            settings.Duration = TimeSpan.FromSeconds(30);
            settings.DurationRandomness = 0;

            settings.EndVelocity = 0;

            settings.MinStartSize = 3;
            settings.MaxStartSize = 3;

            settings.MinEndSize = 3;
            settings.MaxEndSize = 3;

            settings.MinColor = Color.Honeydew;
            settings.MaxColor = Color.GreenYellow;

            settings.BlendState = BlendState.Additive;
        }
    }
}
