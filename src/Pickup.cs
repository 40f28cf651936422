/*
 * Defines collectable items as MechanicalObjects that spin in place until taken, along with a
 * machine gun built on that base. TryDropItem rolls a chance, places a new item just above the
 * ground or water and adds it to Level.Pickups. GetItem later stops the spin and hangs the item in
 * a creature's socket, and AttachNewWeapon does both steps for DragonFly, Tortoise and LillyPad
 * creatures. MachineGun fires fans of three bullets held as values in its own list, moves them
 * each Update, and removes them when they leave the viewable Z band, hit the ground or hit a
 * creature through HitCallBack.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace MasterPiece
{
    public class PickUp : MechanicalObject
    {
        /// <summary>
        /// Shared by every pickup and built by the first constructor; its NextAnimation points to
        /// itself, so each 2 s turn of 360 degrees about Y repeats forever.
        /// </summary>
        protected static Animation Animation_Spin;

        public bool CanPickup;
        public PickUpType PickUpType;

        public PickUp(PickUpType type, Model model)
            : base(model)
        {
            if (Animation_Spin == null)
            {
                Animation_Spin = new Animation(2.0f, null, null);
                Animation_Spin.KeyFrame1.RotationDegees.Y = 0;
                Animation_Spin.KeyFrame2.RotationDegees.Y = 360;
                Animation_Spin.NextAnimation = Animation_Spin;
            }
          
            PickUpType = type;
            CanPickup = true;
        }

        public void GetItem(Socket socket, Creature owner,bool PlayAudio)
        {
            Owner = owner;
            // The instant stop clears the spin and resets the local pose before the item goes into
            // the socket.
            StopAnimation(0);

            if (socket != null)
            {
                // A null socket leaves the item unattached, but it is still owned and no longer
                // collectable.
                socket.AttachObject(this);
            }
            if (PlayAudio)
                AudioManager.PlayCue("Upgrade");
            CanPickup = false;
        }
        public static bool TryDropItem(PickUpType type, Vector3 position, float dropChance)
        {
            // NextDouble is in [0,1), so a dropChance of 0.3 fails whenever the roll exceeds 0.3,
            // and a dropChance of 1 or more always passes.
            if (Level.Random.NextDouble() > dropChance)
                return false;
            
            PickUp item = null;
            float yPos = Level.Terrain.FindGroundHeight(position);
            
            
            // Example: ground at -2 with water at 0 puts the item at 0.5, floating on the water
            // instead of under it.
            if (yPos < Terrain.WaterHeight)
            {
                position.Y =  Terrain.WaterHeight+.5f;
            }
            else
            {
                position.Y = yPos + .5f;
            }

            // Types without a case here, such as Torpedo, create nothing, yet the method still
            // returns true.
            switch (type)
            {
                // Optional, but can make for more dynamic gameplay
                case PickUpType.Bomb:
                    item = new Bomb(position);
                    break;
                case PickUpType.MachineGun:
                    item = new MachineGun(position);
                    break;
                case PickUpType.RocketLauncher:
                    item = new RocketLauncher(position);
                    break;
                case PickUpType.Egg:
                   item = new Egg(position);
                    break;
                case PickUpType.Multiplier:
                    item = new Multiplier(position);
                    break;
            }

            if (item != null)
            {
                // The item's constructor has already built Animation_Spin, so it is set by this
                // point; passing false shares the one looping instance.
                item.StartAnimation(Animation_Spin, false);
                item.CanPickup = true;
                Level.Pickups.Add(item);
            }
            return true;
        }

        public static void AttachNewWeapon(Creature creature, PickUpType type)
        {
            PickUp item = null;
            switch (type)
            {
                case PickUpType.MachineGun:
                    item = new MachineGun(Vector3.Zero);
                    break;
                case PickUpType.RocketLauncher:
                    item = new RocketLauncher(Vector3.Zero);
                    break;
                case PickUpType.Torpedo:
                    item = new TorpedoTube(Vector3.Zero);
                    break;
            }

            // The item is built before the creature check, so a null creature or an unlisted
            // creature type leaves it unattached and unused.
            if (item != null && creature != null)
            {
                if (creature is DragonFly)
                {
                    DragonFly dragon = (DragonFly)creature;
                    // The item's owner is the creature's own Owner, not the creature, and no sound
                    // plays.
                    item.GetItem(dragon.Socket_Weapon,dragon.Owner,false);
                    dragon.Weapon = item;

                }
                else if (creature is Tortoise)
                {
                    Tortoise tortoise = (Tortoise)creature;
                    item.GetItem(tortoise.Socket_Weapon, tortoise.Owner, false);
                    tortoise.Weapon = item;

                }
                else if (creature is LillyPad)
                {
                    LillyPad pad = (LillyPad)creature;
                    item.GetItem(pad.Socket_Weapon, pad.Owner, false);
                    pad.Weapon = item;

                }
            }
        }
    }


    class MachineGun : PickUp
    {
        static Model Model_MachineGun = Phibian.Content.Load<Model>("Models/GatlingStock");
        static Model Model_Barrels = Phibian.Content.Load<Model>("Models/GatlingBarrels");
        static Model Model_Bullet = Phibian.Content.Load<Model>("Models/Bullet");

        /// <summary>
        /// World units per second along each bullet's forward vector.
        /// </summary>
        public const float BulletSpeed = 20f;

        /// <summary>
        /// Used here only as the cap on the idle timer; after one second without firing, the
        /// barrels stop spinning.
        /// </summary>
        public const float BulletLife = 1.0f;

        MechanicalObject barrels;

        Animation SpinFire;

        public List<Bullet> Bullets = new List<Bullet>();
        public int BulletDamage = 25;
        public float FireRate = 0.15f;// # of seconds

        /// <summary>
        /// Starts at zero, so the first shot is allowed only after 0.15 s of updates.
        /// </summary>
        float SecondsSinceLastFire = 0f;

        public MachineGun(Vector3 position)
            : base(PickUpType.MachineGun, Model_MachineGun)
        {
         
            color = Color.Silver.ToVector3();
            specular = new Vector3(.5f, .5f, .5f);
           
            Sockets = new List<Socket>();
            barrels = new MechanicalObject(Model_Barrels);
            // The barrels sit 0.5 along -Z, which is XNA's forward.
            Socket socket = new Socket(this, new Vector3(0, 0, -.5f), Matrix.Identity);

            Sockets.Add(socket);
            socket.AttachObject(barrels);
           
            SetPosition(position);


            // One spin turns the barrels a full 360 degrees about Z.
            SpinFire = new Animation(.5f,null,null);
            SpinFire.KeyFrame1.RotationDegees.Z = 0;
            SpinFire.KeyFrame2.RotationDegees.Z = 360;
            // Pointing to itself makes the 0.5 s spin loop until StopAnimation halts it.
            SpinFire.NextAnimation = SpinFire;
        }

        public override void Update(GameTime gameTime)
        {
            float elapsedSeconds = (float)gameTime.ElapsedGameTime.TotalSeconds;


            SecondsSinceLastFire += elapsedSeconds;
            // Capping the timer keeps it small while it still passes the FireRate check.
            if (SecondsSinceLastFire > BulletLife)
            {
                barrels.StopAnimation(0);
                SecondsSinceLastFire = BulletLife;
            }

            // One 0.25-radius sphere is reused for every bullet's hit test.
            BoundingSphere sphere = new BoundingSphere(Vector3.Zero, .25f);
            for (int i = 0; i < Bullets.Count; i++)
            {
                Bullet bullet = Bullets[i];
                // Bullet is a value type, so this changes a local copy, which is written back at
                // the end if the bullet survives.
                bullet.Position += bullet.RotationMatrix.Forward * elapsedSeconds * BulletSpeed;
                float yPos = Level.Terrain.FindGroundHeight(bullet.Position);
                // Bullets are removed one unit outside the viewable Z band.
                if (bullet.Position.Z - 1 > Level.MaxViewableZ || bullet.Position.Z + 1 < Level.MinViewableZ)
                {
                    Bullets.RemoveAt(i);
                    // Stepping i back after RemoveAt stops the element that moved into slot i from
                    // being skipped.
                    i--;
                }
                else if (yPos >= bullet.Position.Y)
                {
                    bullet.Position.Y = yPos;

                    for (int p = 0; p < 3; p++)
                        Level.SmallFlareSystem.AddParticle(bullet.Position, Vector3.Up * 3);
                    
                    Bullets.RemoveAt(i);
                    i--;
                }
                else
                {
                    sphere.Center = bullet.Position;
                    // On a hit, HitCallBack applies the damage and the bullet is removed.
                    if (AIHelper.TryHitCreature(Owner, true, sphere, false, null, HitCallBack))
                    {
                        Bullets.RemoveAt(i);
                        i--;
                    }
                    else
                    {
                        Bullets[i] = bullet;
                    }
                }
            }

            // The gun itself is marked for deletion once it is carried past the far edge.
            if (Position.Z > Level.MaxViewableZ + 1f)
            {
                Delete = true;
            }

            base.Update(gameTime);
        }

        public override void Draw()
        {
            foreach (Bullet b in Bullets)
            {
                GameObject.DrawModel(
                    Model_Bullet, b.Position,
                    b.RotationMatrix, Matrix.Identity,false, Color.White.ToVector3());
            }
            base.Draw();
        }

        public void HitCallBack(Creature creature, BoundingSphere sphere)
        {
            // Damage lands at the midpoint between the creature's bounding sphere centre and the
            // bullet; Owner must be set, as it is also read for the spark height.
            creature.TakeDamage(Owner, BulletDamage, (creature.BoundingSphere.Center + sphere.Center) / 2);
           
                for (int i = 0; i < 3; i++)
                {
                    Vector3 newPos = sphere.Center;
                    newPos.Y = Owner.BoundingSphere.Center.Y;
                    Level.SmallFlareSystem.AddParticle(newPos, Vector3.Up * 3);
                }
          
            
        }

        public void Fire()
        {
            // Example: with FireRate at 0.15 and 60 updates per second, shots come roughly every
            // ninth frame.
            if (SecondsSinceLastFire >= FireRate)
            {
                SecondsSinceLastFire = 0f;

                // The spin starts only if it is not already running, so rapid fire keeps a single
                // loop going.
                if (barrels.CurrentAnimation == null)
                {
                    barrels.StartAnimation(SpinFire,false);
                }

                 // The sign of the gun's facing along Z, passed with the team and barrel position
                 // to AIHelper.YSlopeOfEnemy.
                 int direction = RotationMatrix.Forward.Z < 0 ? -1 : 1;
                float? slopeY = AIHelper.YSlopeOfEnemy(Owner.Team,direction, barrels.Position, 3.0f, 1f, 0.5f);

                if (slopeY != null)
                {
                    // The slope is rise over run, so atan gives the pitch: a slope of 1 gives
                    // about 0.785 radians, or 45 degrees; when no slope is found, the previous
                    // pitch stays.
                    float radians = (float)Math.Atan(slopeY.Value);
                    // Update rebuilds RotationMatrix from this, so the new pitch shows in
                    // RotationMatrix only after the next Update.
                    LocalRotationMatrix = Matrix.CreateRotationX(radians);
                }
               

                
                Bullet b1;
                // Each bullet starts at the gun and copies its current world rotation.
                b1.Position = Position;
                b1.RotationMatrix = RotationMatrix;

                Bullets.Add(b1);

                Bullet b2;
                b2.Position = b1.Position;

                b2.RotationMatrix = b1.RotationMatrix;
                // Multiplying after the world rotation turns the copy 5 degrees about the world Y
                // axis; b3 turns the other way, giving a three-shot fan.
                b2.RotationMatrix *= Matrix.CreateRotationY(MathHelper.ToRadians(5));

                Bullets.Add(b2);

                Bullet b3;
                b3.Position = b1.Position;

                b3.RotationMatrix = b1.RotationMatrix;
                b3.RotationMatrix *= Matrix.CreateRotationY(MathHelper.ToRadians(-5));

                Bullets.Add(b3);
                AudioManager.PlayCue("MachineGun");

                // Ten sparks leave the barrels, moving at bullet speed along the centre shot's
                // direction.
                for (int p = 0; p < 10; p++)
                    Level.SmallFlareSystem.AddParticle(barrels.Position, b1.RotationMatrix.Forward * BulletSpeed);


            }
        }
    }

   
}
