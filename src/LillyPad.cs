/*
 * Models a floating pad that a Player or ToadWarrior rides across the water. TakeControl and
 * GoFree keep the rider's LillyPad reference and the pad's Owner in step. UpdateMovement follows
 * the rider's direction at a speed set per rider and drops the rider when the next step would
 * reach land. Update lets a ridden pad collect torpedo tubes, which Attack then fires, and deletes
 * the pad once it scrolls past the view.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion

namespace MasterPiece
{
    public class LillyPad : Creature
    {
        /// <summary>
        /// The model is loaded when the class is first used, so Phibian.Content must be ready by
        /// then.
        /// </summary>
        static Model Model_LillyPad1 = Phibian.Content.Load<Model>(@"Models/Lillypad1");

        MechanicalObject LillyPadBody;
        public Socket Socket_Weapon;

        public Creature Owner = null;
        public float RideSpeed = 3f;
        public float FloatSpeed = .5f;
        public float FloatHeight = .01f;

        public PickUp Weapon = null;

        public Color LillyPadColor = Color.DarkGreen;

        public LillyPadState State = LillyPadState.Normal;

        public LillyPad(Vector3 startPos)
        {
            Position = startPos;
            // The Y of the start position is ignored; the pad always begins at FloatHeight.
            Position.Y = FloatHeight;

            UpdateBounds();

            MovementDirection.Z = 1f;
                      
            LillyPadBody = new MechanicalObject(Model_LillyPad1);
            LillyPadBody.Parent = this;
            Body = LillyPadBody;
            LillyPadBody.UseBasicEffect = true;
            LillyPadBody.Sockets = new List<Socket>();
            LillyPadBody.color = Helper.GetRandomColor(Color.YellowGreen.ToVector3(), Color.Green.ToVector3());

            // The weapon socket sits 0.1 below the body, and SetTorpedoSocket later sets its
            // rotation.
            Socket_Weapon = new Socket(LillyPadBody, new Vector3(0, -0.1f, 0), Matrix.Identity);
            LillyPadBody.Sockets.Add(Socket_Weapon);
            LillyPadBody.UseBasicEffect = false;
        }

        public override void UpdateMovement(GameTime gameTime)
        {
            Vector3 inputDirection = Vector3.Zero;
            float seconds = (float)gameTime.ElapsedGameTime.TotalSeconds;

            if (Owner != null)
            {
                if (Owner.MovementDirection != Vector3.Zero)
                {
                    // The rider's Z component is cut to a quarter before normalising, so sideways
                    // input dominates. For example, (1, 0, 1) becomes (1, 0, 0.25), about (0.97,
                    // 0, 0.24) after normalising, and is then scaled by seconds times RideSpeed.
                    inputDirection = Owner.MovementDirection;
                    inputDirection.Y = 0;
                    inputDirection.Z = inputDirection.Z * 0.25f;
                    inputDirection.Normalize();
                    inputDirection *= seconds * RideSpeed;
                }
            }
            else
            {
                inputDirection = Vector3.Zero;
            }

            if (inputDirection != Vector3.Zero)
            {
                //Do not move out of the water.
                Vector3 testVector = inputDirection;
                // The step is tested at its destination. Only a point below water height is
                // accepted; otherwise the pad stops and drops its rider.
                float height = Level.Terrain.FindGroundHeight(Position + testVector);
                if (height < Terrain.WaterHeight)
                {
                    Position += testVector;
                    // After the step, the position is clamped using the player X margin, and the
                    // bounds are then refreshed.
                    Level.Terrain.PlaceInBounds(ref Position, Level.PlayerXMargin, 0f);
                    UpdateBounds();
                }
                else
                {
                    MovementDirection = Vector3.Zero;
                    GoFree();
                }
            }
        }

        public void Attack()
        {
            if (Weapon != null)
            {
                // Only a TorpedoTube weapon fires; any other pickup does nothing here.
                if (Weapon is TorpedoTube)
                    ((TorpedoTube)Weapon).Fire();
            }
        }

        public void SetTorpedoSocket()
        {
            if (Owner != null)
            {
                if (Owner.Team != 1)
                {
                    Socket_Weapon.RotationOffset = Matrix.CreateRotationY(MathHelper.ToRadians(180));
                }
                else
                {
                    Socket_Weapon.RotationOffset = Matrix.Identity;
                }
                // Reattaching the current object applies the new rotation. Toad pads turn the
                // weapon 180 degrees, so it fires toward the players.
                Socket_Weapon.AttachObject(Socket_Weapon.Object);
            }
        }

        public override void Update(GameTime gameTime)
        {
            // A PlayerPad only updates its body; pickups, base movement and removal are all
            // skipped.
            if (State == LillyPadState.PlayerPad)
            {
                Body.Update(gameTime);
            }
            else
            {
                if (Owner != null)
                {
                    foreach (PickUp pickUp in Level.Pickups)
                    {
                        if (pickUp is TorpedoTube)
                        {
                            // The first torpedo tube within 0.5 units is taken. The break is
                            // required because Level.Pickups is modified inside the foreach.
                            if (Vector3.Distance(Position, pickUp.Position) < .5f)
                            {
                                Weapon = pickUp;
                                pickUp.GetItem(Socket_Weapon, Owner, true);
                                Level.Pickups.Remove(pickUp);
                                break;
                            }
                        }
                    }
                }

                base.Update(gameTime);
                // Once the pad is more than 5 units beyond MaxViewableZ during play, it releases
                // its rider and is marked for deletion.
                if (Level.MaxViewableZ + 5f < Position.Z && Level.LevelState == LevelState.InProgress)
                {
                    GoFree();
                    Delete = true;
                }
            }
        }



        public void TakeControl(Creature newOwner)
        {
            Owner = newOwner;
            if (Owner is Player)
            {
                ((Player)Owner).LillyPad = this;
                // Players ride at speed 9 and toads at 2 to 4 by type; any other owner keeps the
                // current RideSpeed.
                RideSpeed = 9;
            }
            else if (Owner is ToadWarrior)
            {
                ToadWarrior toad = (ToadWarrior)Owner;
                toad.LillyPad = this;
                switch (toad.ToadType)
                {
                    case ToadType.Bruiser: RideSpeed = 2f; break;
                    case ToadType.Jumper: RideSpeed = 3f; break;
                    case ToadType.Suicide: RideSpeed = 4f; break;
                }
            }
            // A carried weapon passes to the new owner, and the socket is re-aimed for that
            // owner's team.
            if (Weapon != null) Weapon.Owner = Owner;
            SetTorpedoSocket();
        }

        public void GoFree()
        {
            // The rider's back reference is cleared before Owner, so both sides agree; calling
            // this with no owner does nothing.
            if (Owner != null)
            {
                if (Owner is Player)
                {
                    ((Player)Owner).LillyPad = null;
                }
                else if (Owner is ToadWarrior)
                {
                    ((ToadWarrior)Owner).LillyPad = null;
                }
                Owner = null;
            }
        }
    }
}
