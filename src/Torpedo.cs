/*
 * Moves a torpedo along Z with a spinning propeller and explodes it when it reaches the ground or
 * touches a creature. The constructor attaches a propeller through a socket and starts a looping
 * spin animation. Each Update emits a flare particle, advances the position and sets Delete on
 * ground or creature contact. In that same frame, Explode widens the bounding sphere to a blast
 * radius of 4 and damages every creature it reaches through HitCallBack, then emits particles and
 * plays a sound.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace MasterPiece
{
    public class Torpedo : MechanicalObject
    {
        #region Model Data
        /// <summary>
        /// Both models are loaded in static initializers, so Phibian.Content must be ready before
        /// the class is first used.
        /// </summary>
        public static Model Model_Torpedo = 
            Phibian.Content.Load<Model>("Models/Torpedo");
        public static Model Model_Propeller = 
            Phibian.Content.Load<Model>("Models/Propeller");
        #endregion

        #region Properties / Data
        /// <summary>
        /// Units per second, used both for movement and for the speed of the trailing flare.
        /// </summary>
        public const float TorpedoSpeed = 12;

        MechanicalObject Propeller;
        Animation spin;
        #endregion

        public Torpedo(Creature owner, Vector3 position)
            : base(Model_Torpedo)
        {
            Owner = owner;
            SetPosition(position);

            Sockets = new List<Socket>();
            Socket socket;
            // The propeller socket sits 0.2 units along the torpedo's local Z axis.
            socket = new Socket(this, new Vector3(0, 0, .2f), Matrix.Identity);

            Sockets.Add(socket);

            Propeller = new MechanicalObject(Model_Propeller);
            Propeller.color = Color.DarkGray.ToVector3();

            socket.AttachObject(Propeller);

            // One turn from 0 to 360 degrees about Z takes 0.5 seconds (720 degrees per second),
            // and pointing NextAnimation at itself makes the spin repeat.
            spin = new Animation(0.5f);
            spin.KeyFrame1.RotationDegees.Z = 0;
            spin.KeyFrame2.RotationDegees.Z = 360;
            spin.NextAnimation = spin;

            Propeller.StartAnimation(spin, false);

            // Use sphere collision for the torpedo
            this.CollisionType = MasterPiece.CollisionType.Sphere;
            // A small bounding sphere for more accurate collision in the world
            BoundingSphere = new BoundingSphere(Vector3.Zero, 0.5f);

            color = Color.Lime.ToVector3();
            specular = Vector3.One;
        }

        public void HitCallBack(Creature creature, BoundingSphere sphere)
        {
            // Damage goes from 150 at the blast centre to 75 at the radius. Lerp does not clamp,
            // so with radius 4, a distance of 2 gives 112 and a distance of 5 gives 56.
            int damage = (int)MathHelper.Lerp(150, 75, 
                Vector3.Distance(creature.BoundingSphere.Center,
                    sphere.Center) / sphere.Radius);

            // The hit point passed on is the midpoint between the creature's centre and the blast
            // centre.
            creature.TakeDamage(Owner, damage,
                (creature.BoundingSphere.Center + sphere.Center) / 2);
        }

        void Explode()
        {
            // widen the sphere to the blast radius
            BoundingSphere.Radius = 4;

            // Unlike the detection call in Update, this call passes HitCallBack, so each creature
            // the widened sphere reaches takes distance-scaled damage.
            AIHelper.TryHitCreature(Owner, false, BoundingSphere, false, null, HitCallBack);

            // Sixty explosion particles are emitted at the torpedo's position, each with an upward
            // velocity of 3.
            for (int i = 0; i < 60; i++)
            {
                Level.ExplosionSystem.AddParticle(Position, Vector3.Up * 3);
            }

            AudioManager.PlayCue("CannonShot");
        }

        public override void Update(GameTime gameTime)
        {
            float deltaTime =
                (float)gameTime.ElapsedGameTime.TotalSeconds;

            // One flare particle is emitted per frame, moving backward from the torpedo at its own
            // speed.
            Level.SmallFlareSystem.AddParticle(Position, RotationMatrix.Backward * TorpedoSpeed);

            // Only the Z component of the forward direction is applied, so the torpedo moves only
            // along Z; a forward Z of -1 at 60 fps moves it 0.2 units per frame.
            Position.Z += RotationMatrix.Forward.Z * TorpedoSpeed * deltaTime;


            float terrainY =
                Level.Terrain.FindGroundHeight(Position);
            
            // The torpedo is removed once the terrain height under it is at or above its own Y.
            if (terrainY >= Position.Y)
            {
                Delete = true;
            }

            // hit someone?
            if (AIHelper.TryHitCreature(Owner, false, BoundingSphere, false, null, null))
            {
                Delete = true;
            }

            // Explode runs whenever Delete is already true at this point, before base.Update runs
            // for the frame.
            if (Delete)
            {
                Explode();
            }

            base.Update(gameTime);
        }
    }
}
