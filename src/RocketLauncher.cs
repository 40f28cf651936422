/*
 * Pick-up weapon whose Fire spawns a Rocket one unit ahead along its own heading, at most once
 * every FireRate seconds. The launcher is deleted once it drifts past the viewable Z range.
 */
using Microsoft.Xna.Framework;

namespace MasterPiece
{
    public class RocketLauncher : PickUp
    {
        public const float BulletLife = 1.0f;
        public const int BulletDamage = 20;
        public const float FireRate = 0.5f;
        private static Microsoft.Xna.Framework.Graphics.Model Model_RocketLauncher = 
            Phibian.Content.Load<Microsoft.Xna.Framework.Graphics.Model>("Models/TorpedoTube");

        private float SecondsBeforeFire = 0.0f;

        public RocketLauncher(Vector3 position) : base(
            PickUpType.RocketLauncher,
            Model_RocketLauncher)
        {
            SetPosition(position);
            color = Color.Silver.ToVector3();
            specular = new Vector3(0.5f, 0.5f, 0.5f);
        }

        public override void Update(GameTime gameTime)
        {
            float seconds = (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (SecondsBeforeFire > 0)
                SecondsBeforeFire -= seconds;
            if (Position.Z > Level.MaxViewableZ + 2.0f)
            {
                Delete = true;
            }
            base.Update(gameTime);
        }

        public void Fire()
        {
            // Update counts SecondsBeforeFire down, so with FireRate 0.5 shots are at least half a
            // second apart.
            if (SecondsBeforeFire <= 0)
            {
                SecondsBeforeFire = FireRate;
                Rocket rocket = new Rocket(Owner, Position + RotationMatrix.Forward, RotationMatrix);
                // Target is the nearest living enemy within 50 units ahead along the launcher's Z
                // heading, or null for straight flight.
                rocket.Target = AIHelper.GetClosestEnemy(Position, 50, Owner.Team, RotationMatrix.Forward.Z);
                Level.MiscObjects.Add(rocket);
            }
                
        }

        
    }
}
