/*
 * A thrown spear projectile. The constructor gives it a silver color and a sphere collider of
 * radius 0.15. Throw sets its direction, orientation and owner. After that, each Update moves it
 * along its RotationMatrix.Forward at Speed and asks AIHelper.TryHitCreature for a hit, which
 * calls back into HitCallBack. The spear marks itself for deletion on a hit, when it passes 2
 * units beyond the viewable Z range, or when it drops below the ground.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace MasterPiece
{
    public class Spear : MechanicalObject
    {
        static Model Model_Spear = Phibian.Content.Load<Model>("Models/Spear");

        Vector3 direction;
        bool Thrown = false;
        private bool StuckOnCreature = false;

        /// <summary>
        /// Units per second. At 15 and 1/60 s per frame, the spear moves 0.25 per frame.
        /// SetForPlayer raises this to 17.
        /// </summary>
        float Speed = 15f;
        public Spear(Vector3 position)
            : base(Model_Spear)
        {
            color = Color.Silver.ToVector3();
            specular = new Vector3(1,1,1);
            CollisionType = CollisionType.Sphere;
            BoundingSphere = new BoundingSphere(Vector3.Zero, .15f);
            SetPosition(position);
            // Shortens the spear along Z to 75 percent.
            ScaleMatrix = Matrix.CreateScale(1, 1,.75f);
        }

        public void SetForPlayer() 
        {
            color = Color.Brown.ToVector3();
            specular = Vector3.One /2;
            Speed = 17f;
        }


        public void Throw(Vector3 throwDirection, Creature owner)
        {
            AudioManager.PlayCue("Swing");
            Thrown = true;
            direction = throwDirection;
            // Normalized here so the pitch below depends only on the direction, not on its length.
            direction.Normalize();

            if(direction.Z > 0f)
            {
                // A spear heading toward +Z is turned 180 degrees about Y, so its model faces the
                // way it travels.
                LocalRotationMatrix = Matrix.CreateRotationY(MathHelper.ToRadians(180));
            }

            // The pitch comes from Y over Z. When direction.Z is zero this divides by zero and
            // Atan gives plus or minus 90 degrees; a level throw (Y zero) has no pitch.
            float angel = direction.Y == 0 ? 0 : (float)Math.Atan(direction.Y / direction.Z);
            // The angle is negated before use. For example, a normalized direction of (0, .707,
            // -.707) gives Atan(-1) = -45 degrees, which becomes a +45 degree X rotation.
            angel = -angel;
            // Multiplied onto the rotation set above, so the pitch applies after the possible 180
            // degree turn.
            LocalRotationMatrix *= Matrix.CreateRotationX(angel);
            Owner = owner;
        }
        public void HitCallBack(Creature creature, BoundingSphere sphere)
        {
            // Deals 100 damage at the midpoint between the creature's center and the spear's
            // sphere center.
            creature.TakeDamage(Owner, 100, (creature.BoundingSphere.Center + sphere.Center)/2f);
            if(creature.Health <= 0)
            {
                // Only a kill pushes the creature. The push uses the spear's local forward with Y
                // forced to 0.25, times 10. A forward of (0, 0, -1) becomes an impulse of (0, 2.5,
                // -10).
                Vector3 impulse = LocalRotationMatrix.Forward;
                impulse.Y = .25f;
                impulse *= 10;
                creature.ApplyForce(impulse, 10f);
                StuckOnCreature = true;

                // When the creature faces +Z, the spear is turned 180 degrees about Y.
                if(creature.RotationMatrix.Forward.Z > 0)
                {
                    LocalRotationMatrix *= Matrix.CreateRotationY(MathHelper.ToRadians(180));
                }
            }

            AudioManager.PlayCue("SwingHit");

            // The spear is marked for deletion on every hit, whether or not the creature died.
            Delete = true;
        }
        
        public override void Update(GameTime gameTime)
        {
            
            if (Thrown)
            {
                // The off-screen and under-ground checks run only while the spear has no Parent.
                if (Parent == null)
                {
                    // If it's behind the screen, or below the ground, delete it.
                    if ((direction.Z < 0f && Position.Z < Level.MinViewableZ - 2f) || 
                        (direction.Z > 0f && Position.Z > Level.MaxViewableZ + 2f) ||
                        Level.Terrain.FindGroundHeight(Position) > Position.Y)
                    {
                        Delete = true;
                    }
                }

                // Once StuckOnCreature is set, the spear no longer moves or checks for hits.
                if (!StuckOnCreature)
                {
                    //Update position
                    Vector3 forward = RotationMatrix.Forward;
                    Vector3 move = forward * Speed * (float)gameTime.ElapsedGameTime.TotalSeconds;
                    Position += move;

                    // Check for collision with an enemy.
                    AIHelper.TryHitCreature(Owner, true, BoundingSphere, false, default(float?), HitCallBack);
                }
            }

            base.Update(gameTime);
        }
    }
}
