#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace MasterPiece
{
    /// <summary>
    /// Custom particle system for creating small bullet-hit flares.
    /// </summary>
    class SmallFlareSystem : ParticleSystem
    {
        public SmallFlareSystem()
        {
        }

        /// <summary>
        /// Helper for initializing the particle system settings.
        /// </summary>
        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = @"BulletHit";

            // Flares live about 0.15 s, with full duration randomness, so 500 particles is enough
            // for many hits at once.
            settings.MaxParticles = 500;

            settings.Duration = TimeSpan.FromSeconds(.15f);

            settings.DurationRandomness = 1;

            settings.MinHorizontalVelocity = -.15f;
            settings.MaxHorizontalVelocity = .15f;

            settings.MinVerticalVelocity = 0;
            settings.MaxVerticalVelocity = 0;

            // Set the velocity to be relative to the emitter rotation.
            settings.EmitterVelocitySensitivity = 1;

            settings.EndVelocity = 0;

            settings.MinColor = Color.DarkGray;
            settings.MaxColor = Color.Gray;

            settings.MinRotateSpeed = 0;
            settings.MaxRotateSpeed = 0;

            settings.MinStartSize = .15f;
            settings.MaxStartSize = .15f;

            settings.MinEndSize = .25f;
            settings.MaxEndSize = .25f;

            // Additive blending brightens the scene, so grey tones give a faint glow instead of an
            // opaque patch.
            settings.BlendState = BlendState.Additive;
        }
    }
}
