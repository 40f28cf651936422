/*
 * Holds the defaults a particle system starts from before its InitializeSettings override changes
 * them. ParticleSystem reads these fields when it sizes its buffers, spawns particles, moves them
 * and draws them. Each Min and Max pair is a range that a fresh value is drawn from for every new
 * particle.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace MasterPiece
{
    /// <summary>
    /// What a particle system's particles look like and how they move; each system fills these
    /// in its InitializeSettings.
    /// </summary>
    public class ParticleSettings
    {
        public string TextureName = null;
        public int MaxParticles = 100;
        public TimeSpan Duration = TimeSpan.FromSeconds(1);
        /// <summary>
        /// This is the fraction of Duration that a particle's life can be cut by, so 0.5 with a
        /// one-second Duration gives lives from about half a second to one second.
        /// </summary>
        public float DurationRandomness = 0;
        public float EmitterVelocitySensitivity = 1;
        public float MinHorizontalVelocity = 0;
        public float MaxHorizontalVelocity = 0;
        public float MinVerticalVelocity = 0;
        public float MaxVerticalVelocity = 0;
        public Vector3 Gravity = Vector3.Zero;
        public float EndVelocity = 1;
        public Color MinColor = Color.White;
        public Color MaxColor = Color.White;
        public float MinRotateSpeed = 0;
        public float MaxRotateSpeed = 0;
        public float MinStartSize = 1;
        public float MaxStartSize = 1;
        public float MinEndSize = 1;
        public float MaxEndSize = 1;
        public BlendState BlendState = BlendState.NonPremultiplied;
    }
}
