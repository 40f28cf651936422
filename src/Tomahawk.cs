/*
 * Throwable pick-up. Throw sets a normalised flight direction, the owner and a looping spin, after
 * which Update moves it at Speed units per second and tests it against enemies. HitCallBack deals
 * the damage and marks it for deletion. Leaving the viewable range or dropping below ground also
 * deletes it, but only while it has no Parent.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace MasterPiece
{
    public class Tomahawk : PickUp
    {
        private static Model Model_Tomahawk = Phibian.Content.Load<Model>("Models/Tomahawk");
        private Vector3 direction;
        private float Speed = 20.0f;
        private Animation Animation_Rotate;
        private bool Thrown = false;

        public Tomahawk(Vector3 position)
            : base(PickUpType.Spear, Model_Tomahawk)
        {
            color = Color.White.ToVector3();
            UseBasicEffect = false;
            CollisionType = CollisionType.Sphere;
            BoundingSphere = new BoundingSphere(Vector3.Zero, 0.4f);
            SetPosition(position);
            Animation_Rotate = new Animation(0.3f, null, null);
            Animation_Rotate.KeyFrame1.RotationDegees.X = 0;
            Animation_Rotate.KeyFrame2.RotationDegees.X = -360;
            Animation_Rotate.NextAnimation = Animation_Rotate;
        }

        public void Throw(Vector3 throwDirection, Creature owner)
        {
            AudioManager.PlayCue("Swing");
            Thrown = true;
            direction = throwDirection;
            direction.Normalize();
            Owner = owner;
            StartAnimation(Animation_Rotate, true);
        }

        public void HitCallBack(Creature creature, BoundingSphere sphere)
        {
            // Flat 100 damage; a creature this kills is flung along the forward axis with Y set to
            // 0.25, which becomes an upward push of 2.5 after the times-ten scale.
            creature.TakeDamage(Owner, 100 , (creature.BoundingSphere.Center + sphere.Center) / 2 );
            if (creature.Health <= 0)
            {
                Vector3 n = LocalRotationMatrix.Forward;
                n.Y = 0.25f;
                n *= 10;
                creature.ApplyForce(n, 10.0f);
            }
            AudioManager.PlayCue("SwingHit");
            Delete = true;
        }

        public override void Update(GameTime gameTime)
        {
            if (Thrown)
            {
                if (Parent == null)
                {
                    if ((direction.Z < 0 && Position.Z < Level.MinViewableZ - 2.0f) ||
                        (direction.Z > 0 && Position.Z > Level.MaxViewableZ + 2.0f) ||
                        Level.Terrain.FindGroundHeight(Position) > Position.Y)
                    {
                        Delete = true;
                    }
                }
                Vector3 pos =
                    direction * Speed * (float)gameTime.ElapsedGameTime.TotalSeconds;
            Position +=pos;
            
            
                // OnlyOne is true, so at most one creature is hit per frame, and the callback then
                // deletes the tomahawk.
                AIHelper.TryHitCreature(Owner, true, BoundingSphere, false, null, 
                    new CreaturHitCallback(HitCallBack));
            }
            base.Update(gameTime);
        }
    }
}
