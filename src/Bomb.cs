/*
 * A bomb pickup that stays put until Throw is called, then flies each Update on a fixed velocity
 * with the gravity pull taken off its upward speed, leaving a smoke trail. Once it is at or below
 * ground or water height it calls Explode, which damages creatures in its bounding sphere through
 * HitCallBack, spawns smoke and fire particles and marks itself for deletion. A thrown bomb that
 * leaves the viewable Z range by more than 5 units is deleted without exploding. Update moves
 * nothing until Throw has set Thrown.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;


namespace MasterPiece
{
    public class Bomb : PickUp
    {
        #region Properties
        private bool Thrown = false;
        /// <summary>
        /// Starts the arc at 10 units per second upward and 10 forward; Throw only flips the sign
        /// of Z, so the speed never changes.
        /// </summary>
        private Vector3 velocity = new Vector3(0.0f, 10.0f, 10.0f);
        public float DamageHigh = 200;
        public float DamageLow = 100;
        private static Model Model_Bomb = Phibian.Content.Load<Model>("Models/Bomb");
        #endregion

        #region Initialization
        public Bomb(Vector3 position) : base(PickUpType.Bomb, Model_Bomb)
        {
            color = Color.Gray.ToVector3();
            specular = new Vector3(1, 1, 1);
            SetPosition(position);
            CollisionType = CollisionType.Sphere;
            BoundingSphere = new BoundingSphere(Vector3.Zero, 6.0f);
        }


        #endregion

        #region Game Interaction
        public void Throw(int direction)
        {
            // With direction -1 and Z at 10, Z becomes -10; a direction of 0 keeps the current
            // sign.
            if (direction < 0 && velocity.Z > 0 || direction > 0 && velocity.Z < 0) velocity.Z = -velocity.Z;
            // Resetting the pull makes the upward arc start fresh from the moment of the throw.
            CurrentGravityPull = 0;
            AudioManager.PlayCue("Swing");
            Thrown = true;
        }
        private Vector3 RandomPointOnCircle(float radius)
        {
            double angle = Level.Random.NextDouble() * Math.PI * 2;
            float x = (float)Math.Cos(angle);
            float y = (float)Math.Sin(angle);
            return new Vector3(x * radius,0, y * radius);
        }
        public void HitCallBack(Creature creature, BoundingSphere sphere)
        {
            // The fraction is distance over radius. At the centre it gives 200, at 3 of 6 units it
            // gives 150, and at the edge 100. The result is truncated to int.
            int dmg = (int)MathHelper.Lerp(DamageHigh, DamageLow, Vector3.Distance(creature.BoundingSphere.Center,sphere.Center)/sphere.Radius);
            // Damage is placed at the midpoint between the creature's centre and the blast centre.
            creature.TakeDamage(Owner, dmg, (creature.BoundingSphere.Center + sphere.Center) / 2f);
            if (creature.Health <= 0)
            {
                Vector3 dir = creature.Position - sphere.Center;
                dir.Normalize();
                // Y is set after normalising, so the push is mostly sideways with a small lift; a
                // direction of (1,0,0) becomes (10,2.5,0).
                dir.Y = 0.25f;
                dir *= 10;
                creature.ApplyForce(dir,10);
            }
        }
        public void Explode()
        {
            AIHelper.TryHitCreature(Owner, false,BoundingSphere, true, null, HitCallBack);
            AudioManager.PlayCue("CannonShot");
            // Every point gets an explosion particle and only even indices get smoke, giving 100
            // fire and 50 smoke particles.
            for (int i = 0; i < 100; i++)
            {
                Vector3 point = Position + RandomPointOnCircle(1.0f);
                Vector3 tmpDir = point - Position;
                tmpDir.Y = 1.0f;
                // For a unit offset, normalising with Y = 1 gives about 0.707 on each axis, so
                // after scaling the particles fly out about 2.83 and up about 0.71.
                tmpDir.Normalize();
                tmpDir.X = tmpDir.X * 4.0f;
                tmpDir.Z = tmpDir.Z * 4.0f;
                if(i % 2 == 0)
                Level.SmokeSystem.AddParticle(point, tmpDir);
                Level.ExplosionSystem.AddParticle(point, tmpDir);
            }
            Delete = true;
        }

        #endregion
        #region Lifecycle Methods
        public override void Update(GameTime gameTime)
        {
            if(Thrown)
            {
                Level.SmokeSystem.AddParticle(Position, Vector3.Down);
                UpdateGravity(gameTime);
                Vector3 dist = velocity;
                // The pull is taken off the upward speed before scaling by the frame's seconds, so
                // the move is velocity minus pull per second.
                dist.Y -= CurrentGravityPull;
                dist *= (float)gameTime.ElapsedGameTime.TotalSeconds;
                Position += dist;
                // Explode only marks Delete, so the rest of this Update and base.Update still run
                // this frame.
                if (Level.Terrain.FindGroundHeight(Position) >= Position.Y || Terrain.WaterHeight >= Position.Y)
                {
                    Explode();
                }
                if(Position.Z > Level.MaxViewableZ+5 || Position.Z < Level.MinViewableZ - 5)
                {
                    Delete = true;
                }
            }
            base.Update(gameTime);
        }
        #endregion
    }
}
