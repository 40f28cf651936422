/*
 * Homing rocket that flies along its heading at a fixed speed and steers toward its Target only
 * during its first second. It explodes when it touches an enemy, drops to the ground or leaves the
 * viewable Z range. The contact test deals no damage; Explode widens the bounding sphere and lets
 * HitCallBack damage every enemy in the blast.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace MasterPiece
{
    public class Rocket : MechanicalObject
    {
        public const float Speed = 10.0f;
        public const float MinZSpeed = 2.0f;
        public static Model Model_Rocket = Phibian.Content.Load<Model>("Models/Rocket");
        private Animation spin;
        private Vector3 center;
        public Creature Target = null;
        /// <summary>
        /// Seconds of homing left; at zero the heading stays fixed.
        /// </summary>
        private float TimeToFollow = 1.0f;
        private float curPitch = 30.0f;
        private float targetPitch = 0.0f;
        private float curYaw = 0.0f;
        private float targetYaw = 0.0f;

        public Rocket(Creature owner, Vector3 position, Matrix localRotMatrix) :
            base(Model_Rocket)
        {
            UseBasicEffect = false;
            Owner = owner;
            SetPosition(position);
            center.X = position.X;
            center.Y = position.Y;
            spin = new Animation(0.5f, null, null);
            spin.KeyFrame1.RotationDegees.Z = 0.0f;
            spin.KeyFrame2.RotationDegees.Z = 360.0f;
            spin.NextAnimation = spin;
            this.CollisionType = CollisionType.Sphere;
            // Small 0.3 radius for contact; Explode enlarges it to 4 for the blast.
            BoundingSphere = new BoundingSphere(Vector3.Zero, 0.3f);

            color = Color.White.ToVector3();

            LocalRotationMatrix = localRotMatrix;
            curYaw = 0.0f;
            // Rockets heading toward positive Z use a yaw of pi, matching the offset Update adds.
            if (localRotMatrix.Forward.Z > 0)
                curYaw = (float)Math.PI;
            curPitch = 0.0f;
            RotationMatrix = LocalRotationMatrix;
        }

        public void HitCallBack(Creature creature, BoundingSphere sphere)
        {
            // Damage runs from 150 at the blast centre to 100 at the edge of the 4-unit radius,
            // e.g. 2 units away gives 125.
            int damage = (int)MathHelper.Lerp(150, 100,
                Vector3.Distance(creature.BoundingSphere.Center, sphere.Center) / sphere.Radius);
            creature.TakeDamage(Owner, damage, (creature.BoundingSphere.Center + sphere.Center) / 2);
            if (creature.Health <= 0)
            {
                Vector3 force = LocalRotationMatrix.Forward;
                force *= 6.0f;
                creature.ApplyForce(force, 5);
            }
            
        }

        private void Explode()
        {
            BoundingSphere.Radius = 4.0f;
            // Every enemy inside the blast is hit, not just the first, and teammates are spared.
            AIHelper.TryHitCreature(Owner, false, BoundingSphere, false, null, new CreaturHitCallback(HitCallBack));
            for (int i = 0; i < 60; i++)
            {
                Level.ExplosionSystem.AddParticle(Position, Vector3.Up * 3.0f);
            }
            AudioManager.PlayCue("CannonShot"); 
        }

        public override void Update(GameTime gameTime)
        {
            float seconds = (float)gameTime.ElapsedGameTime.TotalSeconds;

            Level.SmallFlareSystem.AddParticle(Position, RotationMatrix.Backward * Speed);
            float minHeight = Level.Terrain.FindGroundHeight(Position);
            if (TimeToFollow > 0 && Target != null)
            {
                TimeToFollow -= seconds;
                Vector3 diff = Target.Position - Position;
                // Yaw is the X offset over the Z distance, so an offset of 3 at a Z gap of 3 gives
                // pi/4. curYaw turns toward it at pi/4 radians a second and pitch turns at pi.
                targetYaw = (float)Math.Atan(diff.X / Math.Abs(diff.Z));
                if (RotationMatrix.Forward.Z > 0)
                    targetYaw += (float)Math.PI;
                AIHelper.AdjustValueByTime(ref curYaw, targetYaw, seconds, MathHelper.PiOver4);

                targetPitch = (float)Math.Atan(diff.Y / Math.Abs(diff.Z));
                AIHelper.AdjustValueByTime(ref curPitch, targetPitch, seconds, (float)Math.PI);
                float trueYaw = curYaw;
                // For rockets heading toward negative Z the yaw is mirrored before the rotation is
                // built.
                if (RotationMatrix.Forward.Z < 0)
                    trueYaw = -curYaw;
                LocalRotationMatrix =
                    Matrix.CreateFromYawPitchRoll(trueYaw, curPitch, 0);
            }

            Position += RotationMatrix.Forward * Speed * seconds;
            

            // Three units of margin past the viewable Z range keep the rocket alive until it is
            // off screen.
            if (minHeight >= Position.Y ||
                Position.Z - 3.0f > Level.MaxViewableZ ||
                Position.Z + 3.0f < Level.MinViewableZ)
            {
                Delete = true;
            }

            if (AIHelper.TryHitCreature(Owner, false, BoundingSphere, false, null, null))
            {
                Delete = true;
            }

            // Every removal cause, including ground and range, ends in an explosion.
            if (Delete)
            {
                Explode();
            }
            base.Update(gameTime);
        }
    }
}
