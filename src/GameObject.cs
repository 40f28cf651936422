#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace MasterPiece
{
    /// <summary>
    /// Every object of the world: where it is, how it is turned and scaled, the sphere it
    /// collides with, and the gravity that pulls it onto the terrain.
    /// </summary>
    public class GameObject
    {
        public Vector3 Position;
        public BoundingSphere BoundingSphere;
        public Matrix RotationMatrix = Matrix.Identity;
        public Matrix ScaleMatrix = Matrix.Identity;
        public CollisionType CollisionType = CollisionType.None;
        public bool Delete = false;
        public float CurrentGravityPull = 0;
        public bool OnGround = false;
        public float RotationDegree = 0;

        public static float Gravity = 20f;
        public static BasicEffect basicEffect;

        public virtual void Update(GameTime gameTime) { }

        public virtual void Draw() { }

        public virtual void SetPosition(Vector3 newPosition)
        {
            Position = newPosition;
        }

        /// <summary>
        /// Centres the bounding sphere on Position.
        /// </summary>
        public void UpdateBounds()
        {
            BoundingSphere.Center = Position;
        }

        /// <summary>
        /// Puts Position back from the bounding sphere's centre.
        /// </summary>
        public void UpdatePosition()
        {
            Position = BoundingSphere.Center;
        }

        public void UpdateGravity(GameTime gameTime)
        {
            CurrentGravityPull += Gravity * (float)gameTime.ElapsedGameTime.TotalSeconds;
        }

        /// <summary>
        /// Moves the bounding sphere by move over the terrain, keeps it on or above the ground
        /// and sets OnGround. Returns the move that was made.
        /// </summary>
        public Vector3 MoveBoundingSphereCheckCollision(Vector3 move, float slopePenalty, out float groundHeight, float xMargin, float zMargin)
        {
            groundHeight = Level.Terrain.FindGroundAfterMove(BoundingSphere, ref move, slopePenalty, xMargin, zMargin);
            BoundingSphere.Center += move;
            OnGround = BoundingSphere.Center.Y - BoundingSphere.Radius <= groundHeight;
            if (OnGround)
            {
                BoundingSphere.Center.Y = groundHeight + BoundingSphere.Radius;
                CurrentGravityPull = 0;
            }
            return move;
        }

        /// <summary>
        /// Draws a model with its own effects, lit and tinted by color.
        /// </summary>
        public static void DrawModel(Model model, Vector3 position, Matrix rotation, Matrix scale, bool blend, Vector3 color)
        {
            Matrix world = scale * rotation * Matrix.CreateTranslation(position);
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    SetEffect(effect, world, color);
                    effect.Alpha = blend ? 0.5f : 1f;
                }
                mesh.Draw();
            }
        }

        /// <summary>
        /// Draws a model's meshes through one shared BasicEffect, lit and tinted by color.
        /// </summary>
        public static void DrawModel(Model model, Vector3 position, Matrix rotation, Matrix scale, BasicEffect effect, Vector3 color, Vector3 specular)
        {
            Matrix world = scale * rotation * Matrix.CreateTranslation(position);
            SetEffect(effect, world, color);
            effect.SpecularColor = specular;
            GraphicsDevice device = effect.GraphicsDevice;
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (ModelMeshPart part in mesh.MeshParts)
                {
                    device.SetVertexBuffer(part.VertexBuffer);
                    device.Indices = part.IndexBuffer;
                    effect.CurrentTechnique.Passes[0].Apply();
                    device.DrawIndexedPrimitives(PrimitiveType.TriangleList, part.VertexOffset, part.StartIndex, part.PrimitiveCount);
                }
            }
        }

        static void SetEffect(BasicEffect effect, Matrix world, Vector3 color)
        {
            effect.World = world;
            effect.View = Level.Camera.ViewMatrix;
            effect.Projection = Level.Camera.ProjectionMatrix;
            effect.EnableDefaultLighting();
            effect.DiffuseColor = color;
        }
    }
}
