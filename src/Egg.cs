/*
 * An egg pickup that, when built, picks a dragonfly or a tortoise at random and is tinted to
 * match. Hatch releases the player's lily pad and spawns that creature at the egg. It adds the
 * creature to the level with a weapon, shrunk to a quarter size in its Spawning state, and mounts
 * the player if they ride nothing. The egg is then marked for deletion.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

namespace MasterPiece
{
    public class Egg : PickUp
    {
        private static Model Model_Egg = Phibian.Content.Load<Model>("Models/Egg");
        private Type CreatureType;
        
        private bool Hatched = false;

        public Egg(Vector3 position) : base(PickUpType.Egg, Model_Egg)
        {
            SetPosition(position);
            CollisionType = CollisionType.Sphere;
            // The large 4-unit sphere sets how near the player must be to reach the egg.
            this.BoundingSphere = new BoundingSphere(Vector3.Zero, 4.0f);
            UseBasicEffect = false;
            // NextDouble returns a value in [0,1). A result of 0.5 or below gives a dragonfly, and
            // anything higher gives a tortoise.
            float TypeNum = (float)Level.Random.NextDouble();
            if(TypeNum <= 0.5f)
            {
                color = Color.White.ToVector3();
                CreatureType = typeof(DragonFly);
            }
            else
            {
                color = Color.YellowGreen.ToVector3();
                CreatureType = typeof(Tortoise);
            }

        }

        /// <summary>
        /// Call this to hatch the creature from the egg. it will attempt to mount the player if this one is not mounted yet.
        /// </summary>
        /// <param name="player">the player instance that will hatch this egg.</param>
        public void Hatch(Player player)
        {
            // Any lily pad the player is on is released before hatching.
            if (player.LillyPad != null) player.LillyPad.GoFree();
            if(CreatureType == typeof(DragonFly))
            {
                // Direction -1 makes the fly head toward -Z at NormalSpeed 4, on team 1.
                DragonFly newFly = new DragonFly(Position, -1);
                Level.DragonFlys.Add(newFly);
                AttachNewWeapon(newFly, PickUpType.RocketLauncher);
                // The creature starts at quarter scale, and its Spawning state grows it back to 1.
                newFly.Body.SetScale(new Vector3(0.25f, 0.25f, 0.25f), true);
                newFly.State = DragonFlyState.Spawning;

                // The player mounts only when riding neither a tortoise nor a dragonfly. Otherwise
                // the new creature flies free.
                if (player.Tortoise == null && player.DragonFly == null)
                {
                    newFly.TakeControl(player);
                    // The player's body, arms and legs are reset and the jump count cleared, so
                    // riding starts from idle. Only the dragonfly branch also stops the body
                    // animation.
                    player.HumaniodBody.StopAnimation(0);
                    player.Arms.SetState(FrogArms.ActionState.None);
                    player.Legs.SetState(FrogLegs.ActionState.None);
                    player.HumaniodBody.SetState(HumaniodBody.ActionState.None);
                    player.JumpCount = 0;
                    player.SetState(PlayerState.Idle);
                }
            }
            else if(CreatureType == typeof(Tortoise))
            {
                Tortoise newTort = new Tortoise(Position, -1);
                Level.Tortoises.Add(newTort);
                AttachNewWeapon(newTort, PickUpType.MachineGun);
                newTort.Body.SetScale(new Vector3(0.25f, 0.25f, 0.25f), true);
                newTort.State = TortoiseState.Spawning;

                if (player.Tortoise == null && player.DragonFly == null)
                {
                    newTort.TakeControl(player);
                    player.Arms.SetState(FrogArms.ActionState.None);
                    player.Legs.SetState(FrogLegs.ActionState.None);
                    player.HumaniodBody.SetState(HumaniodBody.ActionState.None);
                    player.JumpCount = 0;
                    player.SetState(PlayerState.Idle);
                }
            }
            // The egg is removed after hatching, whether or not the player mounted.
            this.Delete = true;

        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }
    }
}
