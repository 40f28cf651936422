/*
 * Keeps the live particles in a list. It spawns each one from the settings the subclass fills in,
 * ages and moves them in Update, and redraws them all in Draw as camera-facing quads in one
 * indexed draw call. The constructor needs InitializeSettings to run first, because the texture
 * name and MaxParticles decide the texture and the buffer sizes. Particle i owns vertices 4i to
 * 4i+3 and indices 6i to 6i+5.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace MasterPiece
{
    /// <summary>
    /// A list of particles that move, grow, turn and fade by the subclass's settings, drawn as
    /// textured quads facing the camera.
    /// </summary>
    public abstract class ParticleSystem
    {
        protected ParticleSettings settings = new ParticleSettings();

        class Particle
        {
            public Vector3 Position;
            public Vector3 Velocity;
            public Color Color;
            public float Age;
            public float Life;
            public float RotateSpeed;
            public float StartSize;
            public float EndSize;
        }

        List<Particle> particles = new List<Particle>();
        Texture2D texture;
        VertexPositionColorTexture[] vertices;
        short[] indices;
        static BasicEffect effect;

        public ParticleSystem()
        {
            // The subclass override runs from the base constructor, before the subclass's own
            // constructor body, so it should only use the settings object it is handed.
            InitializeSettings(settings);

            texture = Phibian.Content.Load<Texture2D>("Textures/" + settings.TextureName);
            // The buffers are sized once for MaxParticles, and AddParticle refuses any particle
            // past that count, so Draw stays inside them.
            vertices = new VertexPositionColorTexture[settings.MaxParticles * 4];
            indices = new short[settings.MaxParticles * 6];
            for (int i = 0; i < settings.MaxParticles; i++)
            {
                // Each quad is two triangles that share corners 0 and 2, so particle 1 gets
                // indices 4,5,6 and 4,6,7. Because the indices are shorts, 4 × MaxParticles must
                // stay at or under 32768.
                indices[i * 6] = (short)(i * 4);
                indices[i * 6 + 1] = (short)(i * 4 + 1);
                indices[i * 6 + 2] = (short)(i * 4 + 2);
                indices[i * 6 + 3] = (short)(i * 4);
                indices[i * 6 + 4] = (short)(i * 4 + 2);
                indices[i * 6 + 5] = (short)(i * 4 + 3);
            }
        }

        protected abstract void InitializeSettings(ParticleSettings settings);

        public int ParticleCount
        {
            get { return particles.Count; }
        }

        /// <summary>
        /// Adds a particle unless MaxParticles are already alive. Its velocity is the given one
        /// scaled by EmitterVelocitySensitivity plus a random horizontal and vertical part.
        /// </summary>
        public void AddParticle(Vector3 position, Vector3 velocity)
        {
            // A spawn at the cap is dropped without notice.
            if (particles.Count >= settings.MaxParticles)
                return;

            Particle particle = new Particle();
            particle.Position = position;

            float horizontal = Helper.RandomBetween(settings.MinHorizontalVelocity, settings.MaxHorizontalVelocity);
            // The random horizontal speed points at a random angle in the XZ plane, so particles
            // spread in a ring around the scaled emitter velocity.
            float angle = Helper.RandomBetween(0, MathHelper.TwoPi);
            particle.Velocity = velocity * settings.EmitterVelocitySensitivity;
            particle.Velocity.X += horizontal * (float)Math.Cos(angle);
            particle.Velocity.Z += horizontal * (float)Math.Sin(angle);
            particle.Velocity.Y += Helper.RandomBetween(settings.MinVerticalVelocity, settings.MaxVerticalVelocity);

            // For example, a Duration of 2 s, a DurationRandomness of 0.5 and a random draw of 0.4
            // give a life of 2 × (1 − 0.2) = 1.6 s.
            particle.Life = (float)settings.Duration.TotalSeconds * (1 - settings.DurationRandomness * (float)Level.Random.NextDouble());
            // A single random amount blends all channels together, so the colour lies on the line
            // between MinColor and MaxColor.
            particle.Color = Color.Lerp(settings.MinColor, settings.MaxColor, (float)Level.Random.NextDouble());
            particle.RotateSpeed = Helper.RandomBetween(settings.MinRotateSpeed, settings.MaxRotateSpeed);
            particle.StartSize = Helper.RandomBetween(settings.MinStartSize, settings.MaxStartSize);
            particle.EndSize = Helper.RandomBetween(settings.MinEndSize, settings.MaxEndSize);

            particles.Add(particle);
        }

        /// <summary>
        /// Ages and moves every particle: the speed eases to EndVelocity times the start speed
        /// over its life and gravity pulls it down. Particles past their life are dropped.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            float time = (float)gameTime.ElapsedGameTime.TotalSeconds;

            foreach (Particle particle in particles)
            {
                particle.Age += time;
                // Normalised age runs from 0 at birth to 1 at death, and the speed factor moves
                // linearly from 1 to EndVelocity.
                float age = particle.Age / particle.Life;
                particle.Position += particle.Velocity * MathHelper.Lerp(1, settings.EndVelocity, age) * time;
                // Gravity is scaled by the total age on every frame, so its pull grows over time
                // the way a fall does.
                particle.Position += settings.Gravity * particle.Age * time;
            }

            // Dead particles are removed after the loop, because a foreach cannot change the list
            // it walks.
            particles.RemoveAll(particle => particle.Age >= particle.Life);
        }

        public void Draw()
        {
            if (particles.Count == 0)
                return;

            GraphicsDevice device = Phibian.Graphics.GraphicsDevice;
            // One effect is shared by every system and is created on the first draw that has
            // particles.
            if (effect == null)
            {
                effect = new BasicEffect(device);
                effect.TextureEnabled = true;
                effect.VertexColorEnabled = true;
            }

            // The inverse of the view matrix is the camera's world transform, and its Right and Up
            // vectors give screen-aligned axes for the billboards.
            Matrix cameraWorld = Matrix.Invert(Level.Camera.ViewMatrix);

            for (int i = 0; i < particles.Count; i++)
            {
                Particle particle = particles[i];
                // The fade factor computed below peaks near a third of the life: an age of 0.1
                // gives about 0.54, 1/3 gives about 0.99 and 0.5 gives about 0.84.
                float age = particle.Age / particle.Life;
                float half = MathHelper.Lerp(particle.StartSize, particle.EndSize, age) / 2;
                float rotation = particle.RotateSpeed * particle.Age;

                // Both axes are turned by RotateSpeed × Age and scaled to half the current size,
                // which moves linearly from StartSize to EndSize.
                Vector3 right = (cameraWorld.Right * (float)Math.Cos(rotation) + cameraWorld.Up * (float)Math.Sin(rotation)) * half;
                Vector3 up = (cameraWorld.Up * (float)Math.Cos(rotation) - cameraWorld.Right * (float)Math.Sin(rotation)) * half;

                // Fades in quickly and out slowly over the particle's life.
                Color color = new Color(particle.Color, particle.Color.A / 255f * MathHelper.Clamp(age * (1 - age) * (1 - age) * 6.7f, 0, 1));

                // The corners run top-left, top-right, bottom-right, bottom-left, with texture
                // coordinates to match.
                vertices[i * 4] = new VertexPositionColorTexture(particle.Position - right + up, color, new Vector2(0, 0));
                vertices[i * 4 + 1] = new VertexPositionColorTexture(particle.Position + right + up, color, new Vector2(1, 0));
                vertices[i * 4 + 2] = new VertexPositionColorTexture(particle.Position + right - up, color, new Vector2(1, 1));
                vertices[i * 4 + 3] = new VertexPositionColorTexture(particle.Position - right - up, color, new Vector2(0, 1));
            }

            device.BlendState = settings.BlendState;
            // DepthRead tests against the scene but writes no depth, so overlapping translucent
            // quads don't hide each other, and CullNone keeps quads visible whichever way they
            // wind.
            device.DepthStencilState = DepthStencilState.DepthRead;
            device.RasterizerState = RasterizerState.CullNone;

            effect.World = Matrix.Identity;
            effect.View = Level.Camera.ViewMatrix;
            effect.Projection = Level.Camera.ProjectionMatrix;
            effect.Texture = texture;
            effect.CurrentTechnique.Passes[0].Apply();
            // Only the first particles.Count quads are drawn, at four vertices and two triangles
            // each.
            device.DrawUserIndexedPrimitives(PrimitiveType.TriangleList, vertices, 0, particles.Count * 4, indices, 0, particles.Count * 2);
        }
    }
}
