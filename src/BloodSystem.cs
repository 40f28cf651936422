/*
 * Sets up the blood particle effect by overriding the settings hook of the particle system base
 * class with fixed values. These cover a texture, a cap of 200 particles, lifetimes up to about
 * one second, small random velocities, spin, growing sizes and additive blending.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MasterPiece
{
    /// <summary>
    /// Custom particle system for creating a blood effect.
    /// </summary>
    class BloodSystem : ParticleSystem
    {
        public BloodSystem()
        { }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "BioBlood";

            settings.MaxParticles = 200;

            settings.Duration = TimeSpan.FromSeconds(1);

            settings.DurationRandomness = 1;

            // Both velocity ranges run from -2 to 2, symmetric about zero, so no direction is
            // favored horizontally or vertically.
            settings.MinHorizontalVelocity = -2;
            settings.MaxHorizontalVelocity = 2;

            settings.MinVerticalVelocity = -2;
            settings.MaxVerticalVelocity = 2;

            settings.EndVelocity = 0;

            settings.MinColor = Color.White;
            settings.MaxColor = Color.Black;

            settings.MinRotateSpeed = 2;
            settings.MaxRotateSpeed = 5;

            settings.MinStartSize = .15f;
            settings.MaxStartSize = .25f;

            // The smallest end size equals the largest start size, so no particle is configured to
            // end smaller than it started.
            settings.MinEndSize = .25f;
            settings.MaxEndSize = .5f;

            // Use additive blending.
            settings.BlendState = BlendState.Additive;
        }
    }
}
