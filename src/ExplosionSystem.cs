/*
 * Sets up a particle system for explosion bursts. It allows up to 200 dark-gray to gray particles,
 * each living about one second. They spread 2 to 3 units horizontally and between -2 and 2
 * vertically, and grow from 0.5–1 to 1–3 in size. Only the settings are chosen here; the
 * ParticleSystem base class does the spawning and drawing.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace MasterPiece
{
    class ExplosionSystem : ParticleSystem
    {
        public ExplosionSystem()
        {
        }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "fire";

            settings.MaxParticles = 200;

            settings.Duration = TimeSpan.FromSeconds(1);


            settings.DurationRandomness = 1;

            // Give every particle a randomish velocity.
            settings.MinHorizontalVelocity = 2;
            settings.MaxHorizontalVelocity = 3;

            settings.MinVerticalVelocity = -2;
            settings.MaxVerticalVelocity = 2;

            settings.EndVelocity = 0;

            settings.MinColor = Color.DarkGray;
            settings.MaxColor = Color.Gray;
            
            settings.MinRotateSpeed = -1;
            settings.MaxRotateSpeed = 1;

            settings.MinStartSize = .5f;
            settings.MaxStartSize = 1f;

            settings.MinEndSize = 1;
            settings.MaxEndSize = 3f;

            // With additive blending, overlapping particles add their colors, so dense parts of a
            // burst look brighter.
            settings.BlendState = BlendState.Additive;
        }
    }
}
