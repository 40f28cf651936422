/*
 * A scenery rock that picks one of two models at random, a random color and a random Y rotation
 * when created. It is deleted once it is more than 3 units past MaxViewableZ while the level is in
 * progress. Draw sends its own model and color to GameObject.DrawModel.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace MasterPiece
{
    public class Rock : GameObject
    {
        private static Model rock1 = Phibian.Content.Load<Model>("Models/Rock1");
        private static Model rock2 = Phibian.Content.Load<Model>("Models/Rock2");
        private Vector3 color;
        private Model ThisModel;

        /// <summary>
        /// Shared by every rock, so each constructor overwrites the colors the last rock set; Draw
        /// passes the rock's own color field instead.
        /// </summary>
        private static BasicEffect be = new BasicEffect(Phibian.Graphics.GraphicsDevice);
        
        public Rock(Vector3 position)
        {
            // The upper bound of Next is exclusive, so rnd is 1 or 2, matching the two cases.
            int rnd=Level.Random.Next(1,3);
            if (Terrain.TerrainType == 1 || Terrain.TerrainType == 3)
            {                
                
                switch (rnd)
                {
                    case 1: ThisModel=rock1; 
                        break;
                    case 2: ThisModel= rock2 ;
                        break;
                }
            }
            else if (Terrain.TerrainType == 2)
            {
                switch (rnd)
                {
                    case 1: ThisModel = rock1;
                        break;
                    case 2: ThisModel = rock2;
                        break;
                }
            }
            // Each channel is picked separately between 0 and 1, so the result can be any color,
            // not just a gray.
            color = Helper.GetRandomColor(Color.Black.ToVector3(), Color.White.ToVector3());
            be.DiffuseColor=color;
            be.SpecularColor= new Vector3(1,1,1);

            be.EnableDefaultLighting();
            SetPosition(position);
            // Next(0, 360) gives whole degrees from 0 to 359.
            RotationMatrix = Matrix.CreateRotationY(MathHelper.ToRadians(Level.Random.Next(0, 360)));
        }
        public override void Update(GameTime gameTime)
        {
            if (Level.MaxViewableZ + 3 < Position.Z && Level.LevelState == LevelState.InProgress)
            {
                Delete = true;
            }
        }
        public override void Draw()
        {
            GameObject.DrawModel(ThisModel, Position, RotationMatrix, ScaleMatrix, false, color);
            
        }
    }
}
