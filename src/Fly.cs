/*
 * A small critter that circles a fixed centre until a frog tongue eats it. Spawned below water
 * height it uses the fish model, a 1 to 2 radius and 0.6 scale; otherwise the dragonfly body, a
 * terrain-based color, a 1 to 3 radius and 0.3 scale. The constructor picks a random starting
 * phase, then AdjustCenter moves the centre away from ground that rises above the fly's height.
 * After Eat stores the tongue, Update stops circling and homes on the tongue tip, playing a
 * swallow cue and deleting itself on arrival. It is also deleted once it is more than 3 units past
 * MaxViewableZ while the level is in progress.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace MasterPiece
{
    public class Fly : MechanicalObject
    {
        private const float speed = 0.5f;
        private Vector3 center, moveDirection = Vector3.Backward;
        private FrogTongue Tongue;
        /// <summary>
        /// TimeToCircle is seconds per full orbit, elpasedTime is time into the current orbit, and
        /// curAngle is in degrees.
        /// </summary>
        private float TimeToCircle = 2, elpasedTime = 0, curAngle = 0, radius = 1;
        public bool IsAte = false;
        private static Model Model_Fish = Phibian.Content.Load<Model>("Models/Fish");

        #region Initalization
        public Fly(Vector3 position): base(DragonFly.Model_DragonFlyBody)
        {
            CollisionType = CollisionType.Sphere;
            BoundingSphere = new BoundingSphere(Vector3.Zero, 0.25f);
            center = position;
            SetPosition(position);
            if (position.Y < Terrain.WaterHeight)
            {
                Model = Model_Fish;
                color = Color.Magenta.ToVector3();
                radius = MathHelper.Lerp(1.0f,2.0f,(float)Level.Random.NextDouble());
                ScaleMatrix = Matrix.CreateScale(0.6f);
            }
            else
            {
                if (Terrain.TerrainType == 2)
                {
                    color = Color.LimeGreen.ToVector3();
                }
                else
                {
                    color = Color.SlateGray.ToVector3();
                }
                radius = MathHelper.Lerp(1.0f, 3.0f, (float)Level.Random.NextDouble());
                ScaleMatrix = Matrix.CreateScale(0.3f);
            }
            // Orbit time grows with radius, so every fly covers 2π·r over r/0.5 seconds, about
            // 3.14 units per second; a radius of 2 takes 4 seconds.
            TimeToCircle = radius / speed;
            // A random start point in the orbit keeps flies spawned together out of step.
            elpasedTime = MathHelper.Lerp(0,TimeToCircle,(float)Level.Random.NextDouble());
            UseBasicEffect = false;
            AdjustCenter();
        }
        public void AdjustCenter()
        {
            // Samples 15 angles 36 degrees apart, so the first 10 cover the whole circle and the
            // last 5 check 0 to 144 degrees again with the moved centre.
            for (int i = 0; i < 15; i ++)
            {
                curAngle = (360.0f * (i / 10.0f));
                Position.X = (float)Math.Cos(MathHelper.ToRadians(-curAngle)) * radius + center.X;
                Position.Z = (float)Math.Sin(MathHelper.ToRadians(-curAngle)) * radius + center.Z;
                float height = Level.Terrain.FindGroundHeight(Position);
                if (height > Position.Y)
                {
                    // Moves the centre 0.5 units away from each sample point that lies below the
                    // ground, with Y zeroed so the fly's height stays the same.
                    Vector3 vecFromGround = center - Position;
                    vecFromGround.Y = 0;
                    vecFromGround.Normalize();
                    center += vecFromGround * 0.5f;
                }
            }
            
        }
        #endregion
        #region FrogInteraction
        /// <summary>
        /// Update reads Tongue once IsAte is set, so this must receive a live tongue.
        /// </summary>
        public void Eat(FrogTongue tongue)
        {
            IsAte = true;
            Tongue = tongue;
        }
        #endregion

        #region lifecycle methods
        public override void Update(GameTime gameTime)
        {
            //Still using MaxViewableZ since this is mechanicalObject it is suppose to restart from where it is spawned at
            if((Level.MaxViewableZ + 3) < Position.Z && Level.LevelState == LevelState.InProgress)
            {
                Delete = true;
            }
            if (IsAte)
            {
                Vector3 toTongue = Tongue.TipPosition - Position;
                toTongue.Normalize();
                // Homes at 12 units per second and is swallowed within 0.1 units of the tip.
                toTongue *= 12 * (float)gameTime.ElapsedGameTime.TotalSeconds;
                Position += toTongue;
                if(Vector3.Distance(Tongue.TipPosition, Position)<0.1f)
                {
                    AudioManager.PlayCue("Swallow");
                    Delete = true;
                }
            }
            else
            {
                elpasedTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
                curAngle = (360.0f * (elpasedTime/TimeToCircle));
                // After a full turn the time resets to 0 and the leftover time is dropped.
                if (curAngle >= 360.0f)
                {
                    elpasedTime = 0;
                    curAngle = 0;
                }
                // The model turns by +curAngle while the position uses -curAngle.
                LocalRotationMatrix = Matrix.CreateRotationY(MathHelper.ToRadians(curAngle));
                Position.X = (float)Math.Cos(MathHelper.ToRadians(-curAngle)) * radius + center.X;
                Position.Z = (float)Math.Sin(MathHelper.ToRadians(-curAngle)) * radius + center.Z;
            }
            base.Update(gameTime);
        }

        #endregion
    }
}
