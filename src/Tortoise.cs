/*
 * A rideable tortoise creature carrying a shield and an optional weapon. Without an Owner it walks
 * along its own MovementDirection at NormalSpeed. When TakeControl sets an Owner (a Player or
 * ToadWarrior), it follows that owner's direction at RideSpeed instead. GoFree breaks that link in
 * both directions and clears the weapon's owner. Die calls GoFree, bursts explosion particles and
 * sets the Dead state. Update then sinks the tortoise while emitting smoke until it is under the
 * ground, and deletes it. Tortoises are also deleted once they travel 3 units past the viewable Z
 * range.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace MasterPiece
{
    public class Tortoise : Creature
    {
        public static Model Model_Tortoise = Phibian.Content.Load<Model>("Models/Tortoise");
        public static Model Model_Shield = Phibian.Content.Load<Model>("Models/GatlingShield");

        MechanicalObject Shield;
        public PickUp Weapon;

        Socket Socket_Shield;
        public Socket Socket_Weapon;

        /// <summary>
        /// Set by TakeControl and cleared by GoFree. While it is set, UpdateMovement follows the
        /// owner instead of MovementDirection.
        /// </summary>
        public Creature Owner = null;
        public float RideSpeed = 4f;
        public float NormalSpeed = 4f;

        public TortoiseState State = TortoiseState.Normal;

        public Tortoise(Vector3 startPos, int moveDirection)
        {
            Position = startPos;
            MovementDirection.Z = moveDirection;

            // A negative moveDirection gives team 1. Zero or a positive value gives team 0. Only a
            // positive value turns the tortoise 180 degrees about Y.
            Team = moveDirection < 0 ? 1 : 0;
            if (moveDirection > 0)
            {
                RotationMatrix = Matrix.CreateRotationY(MathHelper.ToRadians(180));
            }

            //Choose model.
            Body = new MechanicalObject(Model_Tortoise);
            Body.Sockets = new System.Collections.Generic.List<Socket>();
            // The body's parent is the tortoise itself, so the socket offsets below are placed on
            // the body rather than on the creature.
            Body.Parent = this;

            Socket_Weapon = new Socket(Body, new Vector3(0f, .75f, -.5f), Matrix.Identity);
            Body.Sockets.Add(Socket_Weapon);

            Socket_Shield = new Socket(Body, new Vector3(0f, .3f, -.25f), Matrix.Identity); 
            Body.Sockets.Add(Socket_Shield);
            Shield = new MechanicalObject(Model_Shield);
            Socket_Shield.AttachObject(Shield);

            Shield.UseBasicEffect = true;
            Shield.color = Color.Silver.ToVector3();

            if(Team == 0)
            {
                // Team 0 bodies get a color from Helper.GetRandomColor with light sky blue and
                // yellow. Team 1 bodies are white.
                Body.color = Helper.GetRandomColor(Color.LightSkyBlue.ToVector3(), Color.Yellow.ToVector3());
            }
            else
            {
                Body.color = Color.White.ToVector3();
            }

            Vector3 scale = new Vector3(1f, 1f, 1f);

            CollisionType = CollisionType.Sphere;
            // A sphere collider of radius 1.5 centered on the tortoise; UpdateBounds is called
            // right after setting it.
            BoundingSphere = new BoundingSphere(Vector3.Zero, 1.5f);
            UpdateBounds();

            MaxHealth = 250;
            Health = MaxHealth;
        }

        public override void Die()
        {            
            // Releases any rider and weapon owner first, so nothing still points at a dying
            // tortoise.
            GoFree();
            for (int i = 0; i < 50; i++)
            {
                // 50 explosion particles with zero velocity at the tortoise's position, all in one
                // frame.
                Level.ExplosionSystem.AddParticle(Position, Vector3.Zero);
            }
            State = TortoiseState.Dead;
        }


        #region Update
        public override void UpdateMovement(GameTime gameTime)
        {
            Vector3 move = Vector3.Zero;
            float time = (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (Owner != null)
            {
                // A rider whose direction is zero leaves move at zero, so a ridden tortoise stands
                // still rather than walking on its own.
                if (Owner.MovementDirection != Vector3.Zero)
                {
                    move = Owner.MovementDirection;
                    // Y is dropped before normalizing, so travel on the ground plane runs at full
                    // RideSpeed. An owner direction of (1, 0, 1) normalizes to (.707, 0, .707); at
                    // RideSpeed 9 over 0.1 s that is about .64 on each axis.
                    move.Y = 0f;
                    move.Normalize();
                    move *= time * RideSpeed;
                }
            }
            else
            {
                move = MovementDirection;
                move.Normalize();
                // Without a rider, MovementDirection.Z comes from the constructor. A value of -1
                // moves the tortoise 4 units per second toward -Z.
                move *= NormalSpeed * time;
            }

            Position.X += move.X;
            Position.Z += move.Z;        

            float height = Level.Terrain.FindGroundHeight(Position);
            // The tortoise rides 0.5 above the water surface or the ground, whichever is higher.
            // Over water deeper than the ground it floats.
            if (height < Terrain.WaterHeight)
            {
                Position.Y = Terrain.WaterHeight + .5f;
            }
            else
            {
                Position.Y = height + .5f;
            }
            // Keeps the tortoise inside the terrain bounds, using Level.PlayerXMargin on X.
            Level.Terrain.PlaceInBounds(ref Position, Level.PlayerXMargin, 0f); 
            UpdateBounds();
        }
        public override void Update(GameTime gameTime)
        {
            float time = (float)gameTime.ElapsedGameTime.TotalSeconds;
            // A dead tortoise sinks 1 unit per second and emits smoke every frame. It is deleted
            // once the ground is more than 1 unit above it. Only Body is updated here, not the
            // base creature.
            if (State == TortoiseState.Dead)
            {
                Position.Y -= 1f * (float)gameTime.ElapsedGameTime.TotalSeconds;
                Level.SmokeSystem.AddParticle(Position, Vector3.Up);
                if (Level.Terrain.FindGroundHeight(Position) > Position.Y + 1f)
                {
                    
                    Delete = true;
                }
                Body.Update(gameTime);
            }
            else
            {
                if(State == TortoiseState.Spawning)
                {
                    // Body.Scale.X is compared with exactly 1. It is passed to
                    // AIHelper.AdjustValueByTime with a target of 1, and the Normal state begins
                    // only on the frame it equals 1.
                    if (Body.Scale.X != 1f)
                    {
                        float scaleX = Body.Scale.X;
                        AIHelper.AdjustValueByTime(ref scaleX, 1f, time, 1f);
                        Body.SetScale(new Vector3(scaleX, scaleX, scaleX), true);
                    }
                    else
                    {
                        Body.SetScale(Vector3.One, true);
                        State = TortoiseState.Normal;
                    }
                }
                // A tortoise is released and deleted only when it is more than 3 units past the
                // edge it is heading toward.
                if (Level.MaxViewableZ + 3f < Position.Z && MovementDirection.Z > 0f)
                {
                    GoFree();
                    Delete = true;
                }
                else if (Level.MinViewableZ - 3f > Position.Z && MovementDirection.Z < 0f)
                {
                    GoFree();
                    Delete = true;
                }
                base.Update(gameTime);
                // CanMove is set back to true after each base update of a living tortoise.
                CanMove = true;
            }
        }
        #endregion

        public void Attack()
        {
            //Use weapon
            if (Weapon != null)
            {
                // Only MachineGun and RocketLauncher weapons fire; any other PickUp in Weapon does
                // nothing.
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

        public void TakeControl(Creature newOwner)
        {
            Owner = newOwner;
            if (Owner is Player)
            {
                ((Player)Owner).Tortoise = this;
                // A Player rides at 9 and a ToadWarrior at 2. Any other owner is still stored, but
                // RideSpeed and the owner's Tortoise link are left unchanged.
                RideSpeed = 9f;
            }
            else if (Owner is ToadWarrior)
            {
                ((ToadWarrior)Owner).Tortoise = this;
                RideSpeed = 2f;
            }

            // The weapon's owner follows the rider, and GoFree clears it the same way.
            if (Weapon != null) Weapon.Owner = Owner;
        }
        public void GoFree()
        {
            if (Owner != null)
            {
                if (Owner is Player)
                {
                    ((Player)Owner).Tortoise = null;
                }
                else if (Owner is ToadWarrior)
                {
                    ((ToadWarrior)Owner).Tortoise = null;
                }
                Owner = null;
            }

            if (Weapon != null) Weapon.Owner = null;
        }

        public override void Draw()
        {
            // Draws the body model with the body's own position, rotation, scale and color. Each
            // socket's attached object, such as the shield and any weapon, then draws itself.
            DrawModel(Body.Model, Body.Position, Body.RotationMatrix, Body.ScaleMatrix, false, Body.color);
            foreach (Socket socket in Body.Sockets)
            {
                if (socket.Object != null) socket.Object.Draw();
            }
        }
    }
}
