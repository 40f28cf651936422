/*
 * Acts as a pickup that launches torpedoes while enforcing a cooldown between shots. Update counts
 * the cooldown down and deletes the tube once it falls 2 units beyond Level.MaxViewableZ. When the
 * cooldown has expired, Fire spawns a Torpedo at the tube's position with the tube's rotation
 * offset and the tube's Owner. It adds the torpedo to Level.MiscObjects and plays a sound.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace MasterPiece
{
    public class TorpedoTube : PickUp
    {
        #region Model Data
        static Model Model_TorpedoTube =
           Phibian.Content.Load<Model>("Models/TorpedoTube");
        #endregion

        #region Properties / Data
        public const float BulletLife = 1.0f;
        public const int BulletDamage = 20;
        /// <summary>
        /// Seconds between shots, so a tube fires at most twice per second.
        /// </summary>
        public const float FireRate = 0.5f;
        float SecondsBeforeFire = 0;
        #endregion
        public TorpedoTube(Vector3 position)
            : base(PickUpType.Torpedo, Model_TorpedoTube)
        {
            SetPosition(position);

            color = Color.Silver.ToVector3();
            specular = new Vector3(0.5f, 0.5f, 0.5f);
        }

        public override void Update(GameTime gameTime)
        {
            float deltaTime =
                (float)gameTime.ElapsedGameTime.TotalSeconds;

            // The countdown can go below zero; Fire only tests for a value of zero or less.
            if (SecondsBeforeFire > 0)
                SecondsBeforeFire -= deltaTime;

            if (Position.Z > Level.MaxViewableZ + 2)
            {
                Delete = true;
            }

            base.Update(gameTime);
        }

        public void Fire()
        {
            if (SecondsBeforeFire <= 0)
            {
                SecondsBeforeFire = FireRate;
                // Passing Vessel's owner "link" to the Torpedo
                Torpedo newTorpedo = new Torpedo(Owner, Position);
                // The torpedo takes the tube's rotation offset, so the forward direction
                // Torpedo.Update moves along follows how the tube is mounted.
                newTorpedo.LocalRotationMatrix = RotationtOffset;
                Level.MiscObjects.Add(newTorpedo);
                AudioManager.PlayCue("Torpedo");
            }
        }
    }
}
