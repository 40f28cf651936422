#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace MasterPiece
{
    public abstract class ParticleSystem
    {
        protected ParticleSettings settings = new ParticleSettings();

        public ParticleSystem()
        {
            InitializeSettings(settings);
        }

        protected abstract void InitializeSettings(ParticleSettings settings);

        public void AddParticle(Vector3 position, Vector3 velocity)
        {
        }

        public void Update(GameTime gameTime)
        {
        }

        public void Draw()
        {
        }
    }
}
