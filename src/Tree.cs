/*
 * Places a pine tree model on the terrain with a random size and heading. The tree marks itself
 * for deletion once it scrolls out of view and is drawn in white.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
#endregion

namespace MasterPiece
{
    /// <summary>
    /// Decorative tree placed on the terrain.
    /// </summary>
    public class Tree : GameObject
    {
        /// <summary>
        /// The model and the effect are static and shared by every tree; each constructor call sets
        /// the shared effect's colour and lighting again.
        /// </summary>
        static Model tree = Phibian.Content.Load<Model>(@"Models/PineTree");
        static BasicEffect be = new BasicEffect(Phibian.Graphics.GraphicsDevice);

        Vector3 color;
        Model ThisModel;

        public Tree(Vector3 position)
        {
            Vector3 scale = Vector3.One;

            switch (Terrain.TerrainType)
            {
                case TerrainType.RockyDesert: 
                    ThisModel = tree;
                    // Each listed terrain type scales the tree uniformly by a random factor
                    // between 1 and 2.
                    scale *= MathHelper.Lerp(1, 2, (float)Level.Random.NextDouble()); 
                    break;
                case TerrainType.Forest: 
                    ThisModel = tree; 
                    scale *= MathHelper.Lerp(1, 2, (float)Level.Random.NextDouble()); 
                    break;
                case TerrainType.SnowField: 
                    ThisModel = tree;
                    scale *= MathHelper.Lerp(1, 2, (float)Level.Random.NextDouble()); break;
            }
            color = Color.White.ToVector3();
            be.DiffuseColor = color;
            be.PreferPerPixelLighting = true;
            be.EnableDefaultLighting();


            SetPosition(position);
            // Random.Next excludes 360, so the heading is a whole number of degrees from 0 to 359.
            RotationMatrix = Matrix.CreateRotationY(MathHelper.ToRadians(Level.Random.Next(0, 360)));
            ScaleMatrix = Matrix.CreateScale(scale);
        }

        public override void Update(GameTime gameTime)
        {
            // A tree more than 5 units beyond MaxViewableZ during play is marked for deletion; the
            // check is skipped in other level states.
            if (Level.MaxViewableZ+ 5f < Position.Z && Level.LevelState == LevelState.InProgress)
            {
                Delete = true;
            }
        }

        public override void Draw()
        {
            DrawModel(ThisModel, Position, RotationMatrix, ScaleMatrix, false, color);
        }
    }
}
