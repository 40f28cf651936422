/*
 * A flying mount that either drifts along Z by itself or, once a creature takes control, moves in
 * that owner's horizontal input direction at RideSpeed. The constructor builds the body with two
 * wing sockets and a weapon socket, plus flap and roll animations. UpdateMovement flaps the wings
 * when moving and keeps the height one unit above ground or water. Update grows a spawning fly to
 * full size, picks up guns while ridden and deletes the fly once it leaves the viewable Z range.
 * Die frees the rider and starts a Dead state in which Update makes the fly sink until it is under
 * the terrain.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

namespace MasterPiece
{
    public class DragonFly : Creature
    {
        #region Fields

        private MechanicalObject DragonFlyBody;
        private MechanicalObject WingL1, WingR1;
        public PickUp Weapon;

        // Object Sockets
        private Socket Socket_WingL1, Socket_WingR1;
        public Socket Socket_Weapon;

        // Animations
        private Animation FlapWing1, FlapWing2, Roll;

        #endregion

        /// <summary>
        /// Static models are loaded once through Phibian.Content, before the first DragonFly is
        /// built, and shared by every instance.
        /// </summary>
        public static Model Model_DragonFlyBody = Phibian.Content.Load<Model>("Models/DragonFly");
        private static Model Model_DragonFlyWing = Phibian.Content.Load<Model>("Models/DragonFlyWing");

        /// <summary>
        /// Null means free flight. TakeControl sets it, and GoFree clears it along with the owner's
        /// back-reference.
        /// </summary>
        public Creature Owner = null;
        /// <summary>
        /// Units per second while ridden. TakeControl lowers it to 2 when a ToadWarrior takes
        /// control.
        /// </summary>
        public float RideSpeed = 10.0f;
        /// <summary>
        /// Units per second while free, and the Z drift speed while dead. The constructor sets it
        /// to 1 for flies heading toward +Z.
        /// </summary>
        public float NormalSpeed = 4.0f;
        public float VerticalSpeed = 5.0f;
        /// <summary>
        /// Only sets the starting height. UpdateMovement replaces Y with the terrain or water
        /// height plus 1.
        /// </summary>
        public float FlyHeight = 1.0f;
        public DragonFlyState State = DragonFlyState.Normal;

        public DragonFly(Vector3 startPos, int flyDirection)
        {
            Position = startPos;
            Position.Y = FlyHeight;
            MovementDirection.Z = flyDirection;
            // A negative direction gives team 1, and zero or positive gives team 0. For example, a
            // fly hatched with -1 is on team 1.
            Team = flyDirection < 0 ? 1 : 0;

            // Body
            DragonFlyBody = new MechanicalObject(Model_DragonFlyBody);
            if (MovementDirection.Z > 0)
            {
                // A fly heading toward +Z is turned 180 degrees about Y to face its travel, and it
                // flies slower.
                RotationMatrix = Matrix.CreateRotationY(MathHelper.ToRadians(180));
                NormalSpeed = 1.0f;
            }
            DragonFlyBody.Parent = this;
            Body = DragonFlyBody;
            Body.color = Helper.GetRandomColor(Color.Orange.ToVector3(), Color.Red.ToVector3());
            Body.UseBasicEffect = false;

            // Left Wing
            WingL1 = new MechanicalObject(Model_DragonFlyWing);
            WingL1.blend = true;
            WingL1.color = Color.DarkBlue.ToVector3();
            // The negative X scale mirrors the shared wing model, so the left wing is the mirror
            // image of the right one.
            WingL1.SetScale(new Vector3(-1, 1, 1), false);
            // The two wing sockets sit 0.15 units either side of the body centre.
            Socket_WingL1 = new Socket(DragonFlyBody, new Vector3(-0.15f, 0, 0), Matrix.Identity);
            Socket_WingL1.AttachObject(WingL1);

            // Right Wing
            WingR1 = new MechanicalObject(Model_DragonFlyWing);
            WingR1.blend = true;
            WingR1.color = Color.DarkBlue.ToVector3();
            Socket_WingR1 = new Socket(DragonFlyBody, new Vector3(0.15f, 0, 0), Matrix.Identity);
            Socket_WingR1.AttachObject(WingR1);

            // Weapon Socket
            Socket_Weapon = new Socket(DragonFlyBody, new Vector3(0, -0.25f, 0), Matrix.Identity);

            // Attach sockets
            Body.Sockets = new List<Socket>();
            Body.Sockets.Add(Socket_WingL1);
            Body.Sockets.Add(Socket_WingR1);
            Body.Sockets.Add(Socket_Weapon);

            // Animations
            FlapWing1 = new Animation(0.1f, null, null);
            // The two flaps use opposite keyframes, -45 to 45 and 45 to -45 degrees over 0.1
            // seconds, so the wings beat as mirror images.
            FlapWing1.KeyFrame1.RotationDegees.Z = -45;
            FlapWing1.KeyFrame2.RotationDegees.Z = 45;

            FlapWing2 = new Animation(0.1f, FlapWing1, FlapWing1);
            FlapWing2.KeyFrame1.RotationDegees.Z = 45;
            FlapWing2.KeyFrame2.RotationDegees.Z = -45;

            Roll = new Animation(1.0f, null, null);
            Roll.KeyFrame1.RotationDegees.Z = 0;
            Roll.KeyFrame2.RotationDegees.Z = 360;
            // Roll points to itself as its next animation, so it repeats as one full turn per
            // second until something else replaces it.
            Roll.NextAnimation = Roll;

            MaxHealth = 125;
            Health = MaxHealth;
            CollisionType = CollisionType.Sphere;
            BoundingSphere = new BoundingSphere(Vector3.Zero, 0.75f);
        }

        /// <summary>
        /// GoFree runs first, so the rider's DragonFly reference is cleared before the state
        /// becomes Dead. The wing flaps stop, the body rolls, and 50 explosion particles spawn at
        /// the fly.
        /// </summary>
        public override void Die()
        {
            GoFree();
            DragonFlyBody.StartAnimation(Roll, true);
            WingL1.StopAnimation(0);
            WingR1.StopAnimation(0);
            for (int f = 0; f < 50; f++)
            {
                Level.ExplosionSystem.AddParticle(Position, Vector3.Zero);
            }
            State = DragonFlyState.Dead;
            
        }

        /// <summary>
        /// When ridden, the owner's direction has Y removed and is normalized, then scaled by
        /// Elapsed * RideSpeed. For example, (3,0,4) becomes (0.6,0,0.8); at 10 units/s and 0.016 s
        /// this moves (0.096,0,0.128). A ridden fly whose owner has a zero direction stays still.
        /// </summary>
        public override void UpdateMovement(GameTime gameTime)
        {
            Vector3 TranslateVelocity = Vector3.Zero;
            float Elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // Movement
            if (Owner != null)
            {
                if (Owner.MovementDirection != Vector3.Zero)
                {
                    TranslateVelocity = Owner.MovementDirection;
                    TranslateVelocity.Y = 0;
                    TranslateVelocity.Normalize();
                    TranslateVelocity *= Elapsed * RideSpeed;
                }
            }
            else
            {
                TranslateVelocity = MovementDirection;
                TranslateVelocity.Normalize();
                TranslateVelocity *= NormalSpeed * Elapsed;
            }

            // Animations
            if (TranslateVelocity != Vector3.Zero)
            {
                // Both flaps start together only when the left wing has no current animation, so a
                // running flap is not restarted every frame.
                if (WingL1.CurrentAnimation == null)
                {
                    WingL1.StartAnimation(FlapWing1, false);
                    WingR1.StartAnimation(FlapWing2, false);
                }
            }

            // Only X and Z come from the velocity. Y is set below from the terrain.
            Position.X += TranslateVelocity.X;
            Position.Z += TranslateVelocity.Z;

            // Fly Height
            float LandHeight = Level.Terrain.FindGroundHeight(Position);

            // The fly hovers one unit above the higher of ground and water. For example, ground at
            // 2.5 gives Y 3.5, and ground at -1 with water at 0 gives Y 1.
            if (LandHeight < Terrain.WaterHeight)
            {
                Position.Y = Terrain.WaterHeight + 1;
            }
            else
            {
                Position.Y = LandHeight + 1;
            }

            // Position is pulled back inside the terrain bounds with the level's X margin, and
            // only then are the collision bounds refreshed.
            Level.Terrain.PlaceInBounds(ref Position, Level.PlayerXMargin, 0);
            UpdateBounds();
        }

        public override void Update(GameTime gameTime)
        {
            // Elapsed Time
            float Elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // A dead fly sinks 1 unit per second, keeps drifting in Z and trails smoke. It is
            // deleted once the ground is more than one unit above it. Only the body is updated,
            // which keeps the Roll spinning, and base.Update is not called.
            if (State == DragonFlyState.Dead)
            {
                Position.Y -= 1 * (float)gameTime.ElapsedGameTime.TotalSeconds;
                Position.Z += MovementDirection.Z * NormalSpeed * (float)gameTime.ElapsedGameTime.TotalSeconds;
                Level.SmokeSystem.AddParticle(Position, Vector3.Up);

                if(Level.Terrain.FindGroundHeight(Position) > Position.Y+1)
                {
                    Delete = true;
                }

                Body.Update(gameTime);
            }
            else
            {
                float Time;

                // State
                if (State == DragonFlyState.Spawning)
                {
                    // Scale X is moved toward 1 by elapsed time. Once it reaches exactly 1, the
                    // scale is snapped to One and the fly becomes Normal. Hatched flies start at
                    // 0.25.
                    if (Body.Scale.X != 1)
                    {
                        Time = Body.Scale.X;
                        AIHelper.AdjustValueByTime(ref Time, 1, Elapsed, 1);
                        Body.SetScale(new Vector3(Time, Time, Time), true);
                    }
                    else
                    {
                        Body.SetScale(Vector3.One, true);
                        State = DragonFlyState.Normal;
                    }
                }

                // Pickup Items
                if (Owner != null)
                {
                    // While ridden, the first machine gun or rocket launcher within 1 unit is
                    // taken and replaces any held weapon. The break after Remove stops the foreach
                    // from going on over a list it has just changed.
                    foreach (PickUp p in Level.Pickups)
                    {
                        if (p is MachineGun || p is RocketLauncher)
                        {
                            if (Vector3.Distance(p.Position, Position) < 1)
                            {
                                Weapon = p;
                                p.GetItem(Socket_Weapon, Owner, true);
                                Level.Pickups.Remove(p);
                                break;
                            }
                        }
                    }
                }

                // Boundries
                if (Level.MaxViewableZ + 3 < Position.Z && MovementDirection.Z > 0)
                {
                    // Passing 3 units beyond the viewable Z edge in the direction of travel frees
                    // the rider and deletes the fly. For example, with MaxViewableZ 50, a +Z fly
                    // is deleted once Z exceeds 53.
                    GoFree();
                    Delete = true;
                }
                else if (Level.MinViewableZ - 3 > Position.Z && MovementDirection.Z < 0)
                {
                    GoFree();
                    Delete = true;
                }

                base.Update(gameTime);
            }
        }

        /// <summary>
        /// Fires whichever of the two supported weapon types is held. Without a weapon it does
        /// nothing.
        /// </summary>
        public void Attack()
        {
            if (Weapon != null)
            {
                if (Weapon is MachineGun)
                {
                    ((MachineGun)Weapon).Fire();
                }
                else if (Weapon is RocketLauncher)
                {
                    ((RocketLauncher)Weapon).Fire();
                }
            }
        }

        /// <summary>
        /// Sets the owner and the matching back-reference on a Player or ToadWarrior, and hands any
        /// held weapon to the new owner.
        /// </summary>
        public void TakeControl(Creature newOwner)
        {
            // Reset Owner
            Owner = newOwner;
            
            // Link the owner to this dragonfly
            if (Owner is Player)
            {
                ((Player)Owner).DragonFly = this;
            }
            else if (Owner is ToadWarrior)
            {
                ((ToadWarrior)Owner).DragonFly = this;
                RideSpeed = 2;
            }

            if (Weapon != null) Weapon.Owner = Owner;
        }

        /// <summary>
        /// Does nothing when already free, so Die and the boundary checks can call it whatever the
        /// state.
        /// </summary>
        public void GoFree()
        {
            // unlink the owner
            if (Owner != null)
            {
                if (Owner is Player)
                {
                    ((Player)Owner).DragonFly = null;
                }
                else if (Owner is ToadWarrior)
                {
                    ((ToadWarrior)Owner).DragonFly = null;
                }
                
                // reset owner
                Owner = null;
            }
        }
    }
}
