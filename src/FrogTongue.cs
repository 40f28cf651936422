/*
 * A frog's tongue that is attached to the owner's body socket only while StickOut's stroke runs.
 * Over 0.5 seconds it stretches up to 30 times along its Z axis and then shrinks back. Each frame
 * of the stroke, it heals its owner for every uneaten fly its tip sphere touches, and the fly is
 * eaten.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

namespace MasterPiece
{
    public class FrogTongue : MechanicalObject
    {
        // Models / Animations
        private static Model Model_Tongue = Phibian.Content.Load<Model>("Models/FrogTongue");
        private Animation Animation_Out1, Animation_Out2;

        // Parents
        public Creature Owner;
        public Socket TongueSocket;

        // Position
        public Vector3 TipPosition;

        // States
        public bool StuckOut = false;
        /// <summary>
        /// Seconds since the last StickOut. It starts above animationTime, and StickOut resets it
        /// to 0.
        /// </summary>
        private float StickOutTime = 1;
        /// <summary>
        /// Full stroke length. halfTime, a quarter second, splits it into the extend and retract
        /// halves.
        /// </summary>
        private float animationTime = 0.5f;
        private float halfTime = 0.25f;

        public FrogTongue(Creature owner) : base(Model_Tongue)     
        {
            // Animations
            Animation_Out1 = new Animation(halfTime, null, null);
            Animation_Out1.KeyFrame2.RotationDegees.X = 0;
            Animation_Out1.KeyFrame2.RotationDegees.X = -20;

            Animation_Out2 = new Animation(halfTime, null, Animation_Out1);
            Animation_Out2.KeyFrame1.RotationDegees.X = -20;
            Animation_Out2.KeyFrame2.RotationDegees.X = 40;

            // Model
            color = new Vector3(1.0f, 0.5f, 0.5f);
            UseBasicEffect = true;
            
            // Parent
            Owner = owner;
            // The socket sits 0.4 units up and 0.5 units along -Z, XNA's forward, from the owner's
            // body. The owner's body must already have a Sockets list.
            TongueSocket = new Socket(
                owner.Body, new Vector3(0, 0.4f, -0.5f), Matrix.Identity);
            Owner.Body.Sockets.Add(TongueSocket);

            CollisionType = CollisionType.Sphere;
            BoundingSphere = new BoundingSphere(Vector3.Zero, 1.5f);
        }

        public void StickOut()
        {
            // A call while the tongue is out is ignored, so a stroke is never restarted and the
            // cue plays once per stroke.
            if (!StuckOut)
            {
                StuckOut = true;
                StickOutTime = 0;
                TongueSocket.AttachObject(this);
                StartAnimation(Animation_Out1, false);
                AudioManager.PlayCue("CatchFly");
            }
        }

        public override void Update(GameTime gameTime)
        {
            if(StuckOut)
            {
                TipPosition = Position;
                // The tip is one unit along the tongue's rotated forward direction.
                TipPosition += Vector3.Transform(Vector3.Forward, RotationMatrix);

                float scale = 0;
                StickOutTime += (float)gameTime.ElapsedGameTime.TotalSeconds;

                // At 0.125 s the scale is Lerp(1,30,0.5) = 15.5. At 0.375 s it is Lerp(30,1,0.5) =
                // 15.5. From 0.5 s the tongue detaches, and that frame's scale stays 0.
                if (StickOutTime >= animationTime)
                {
                    StuckOut = false;
                    TongueSocket.DetachObject();
                }
                else if (StickOutTime >= halfTime)
                {
                    scale = MathHelper.Lerp(
                        30, 1, (StickOutTime - halfTime) / halfTime);
                }
                else
                {
                    scale = MathHelper.Lerp(1, 30, StickOutTime / halfTime);
                }
                ScaleMatrix = Matrix.CreateScale(1, 1, scale);

                BoundingSphere.Center = TipPosition;

                // Collision Detection
                foreach (Fly f in Level.Flys)
                {
                    // Each touching fly adds 30 health, capped at MaxHealth. For example, 110 of
                    // 125 becomes 125.
                    if (!f.IsAte)
                    {
                        if (BoundingSphere.Intersects(f.BoundingSphere))
                        {
                            Owner.Health += 30;
                            if (Owner.Health > Owner.MaxHealth)
                                Owner.Health = Owner.MaxHealth;
                            f.Eat(this);
                        }
                    }
                }
            }
            // The base update runs with collision set to None, and the sphere type is restored
            // right after it.
            this.CollisionType = CollisionType.None;
            base.Update(gameTime);
            this.CollisionType = CollisionType.Sphere;
        }
    }
}
