/*
 * Smoke particles, emitted each frame by a dead DragonFly. The ParticleSystem base does all the
 * work, and this class only fills its settings.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

namespace MasterPiece
{
    internal class SmokeSystem : ParticleSystem
    {
        public SmokeSystem()
        {
        }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "smoke";

            settings.MaxParticles = 100;
            // Each particle lives about 5 seconds and drifts up to 0.5 units per second on each
            // axis. It sinks under -1 Y gravity and grows from 0.5–1 to 1–5 in size.
            settings.Duration = TimeSpan.FromSeconds(5);
            settings.DurationRandomness = 1;
            settings.MinHorizontalVelocity = -0.5f;
            settings.MaxHorizontalVelocity = 0.5f;
            settings.MinVerticalVelocity = -0.5f;
            settings.MaxVerticalVelocity = 0.5f;
            
            settings.Gravity = new Vector3(0, -1, 0);
            settings.EndVelocity = .75f;
            
            settings.MinRotateSpeed = -1;
            settings.MaxRotateSpeed = 1;
            
            settings.MinStartSize = 0.5f;
            settings.MaxStartSize = 1f;
            
            settings.MinEndSize = 1f;
            settings.MaxEndSize = 5f;
        }
    }
}
