using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace MasterPiece
{
    /// <summary>
    /// A frog driven by one gamepad: it joins on a lily pad of the intro and, in battle, walks,
    /// jumps, swims, throws spears and bombs, catches flies with its tongue and rides mounts.
    /// </summary>
    public class Player : Creature
    {
        public PlayerIndex PlayerIndex;
        public SlotNumber SlotNumber;
        public ReadyState ReadyState;
        public Color Color;
        public int Score;
        public int DisplayScore;
        public int DamageDelt;
        public int Kills;
        public int FriendsKilled;
        public int JumpCount;
        public LillyPad LillyPad;
        public DragonFly DragonFly;
        public Tortoise Tortoise;
        public HumaniodBody HumaniodBody;
        public FrogArms Arms;
        public FrogLegs Legs;
        public FrogTongue Tongue;

        public Spear Spear;
        public Bomb Bomb;

        PlayerState state = PlayerState.Idle;
        float movementSpeed = 5.0f;

        /// <summary>
        /// Horizontal speed of the hop onto a pad when joining.
        /// </summary>
        const float hopSpeed = 4.0f;

        public Player(PlayerIndex playerIndex, SlotNumber slotNumber)
        {
            PlayerIndex = playerIndex;
            SlotNumber = slotNumber;
            Team = 1;

            Legs = new FrogLegs();
            Legs.SetWalkSpeed(movementSpeed);

            Arms = new FrogArms();
            Arms.CreatureCallBack = AnimationCallback;

            HumaniodBody = new HumaniodBody();
            HumaniodBody.Parent = this;
            HumaniodBody.Socket_Torso.AttachObject(Legs);
            HumaniodBody.Socket_Arms.AttachObject(Arms);
            Body = HumaniodBody;

            Tongue = new FrogTongue(this);

            Spear = new Spear(Vector3.Zero);
            Spear.SetForPlayer();
            Arms.Socket_Spear.AttachObject(Spear);

            SetColor(Level.Colors[(int)slotNumber]);

            BoundingSphere = new BoundingSphere(Vector3.Zero, 0.75f);
        }

        public string Initials
        {
            get { return "P" + ((int)SlotNumber + 1); }
        }

        public void SetColor(Color color)
        {
            Color = color;
            HumaniodBody.color = color.ToVector3();
            Legs.leftLeg.color = HumaniodBody.color;
            Legs.rightLeg.color = HumaniodBody.color;
            Arms.leftArm.color = HumaniodBody.color;
            Arms.rightArm.color = HumaniodBody.color;
        }

        /// <summary>
        /// Swimming starts the swim strokes with a splash; going back to Idle eases the body out
        /// of them.
        /// </summary>
        public void SetState(PlayerState newState)
        {
            if (state == newState)
                return;

            if (newState == PlayerState.Swimming)
            {
                HumaniodBody.SetState(HumaniodBody.ActionState.Swim);
                Legs.SetState(FrogLegs.ActionState.Swimming);
                Splash(20);
                AudioManager.PlayCue("Splash");
            }
            else if (state == PlayerState.Swimming)
            {
                HumaniodBody.StopAnimation(0.25f);
            }
            state = newState;
        }

        void Splash(int count)
        {
            for (int i = 0; i < count; i++)
                Level.WaterSystem.AddParticle(new Vector3(Position.X, Terrain.WaterHeight, Position.Z), Vector3.Up);
        }

        /// <summary>
        /// Takes the pad and hops onto it from the water behind it; HopToPad makes the player
        /// NotReady once it lands.
        /// </summary>
        public void MoveToPad(LillyPad pad)
        {
            pad.TakeControl(this);
            ReadyState = ReadyState.MovingToPad;
            Position = pad.Position + new Vector3(0, 0, 3);
            Position.Y = Terrain.WaterHeight - 0.5f;
            UpdateBounds();
            CurrentGravityPull = -Legs.JumpSpeed;
            Legs.SetState(FrogLegs.ActionState.Jumping);
        }

        void HopToPad(GameTime gameTime)
        {
            float time = (float)gameTime.ElapsedGameTime.TotalSeconds;

            Vector3 toPad = LillyPad.Position - Position;
            toPad.Y = 0;
            if (toPad.Length() > hopSpeed * time)
                toPad = Vector3.Normalize(toPad) * hopSpeed * time;
            Position += toPad;

            UpdateGravity(gameTime);
            Position.Y -= CurrentGravityPull * time;

            // Lands once falling onto the top of the pad.
            float padTop = LillyPad.Position.Y + BoundingSphere.Radius;
            if (CurrentGravityPull > 0 && Position.Y <= padTop)
            {
                Position = LillyPad.Position + new Vector3(0, BoundingSphere.Radius, 0);
                CurrentGravityPull = 0;
                Legs.SetState(FrogLegs.ActionState.None);
                ReadyState = ReadyState.NotReady;
                LillyPad.Body.color = Color.Red.ToVector3();
            }
            UpdateBounds();
        }

        #region Update

        public override void Update(GameTime gameTime)
        {
            if (Health <= 0)
            {
                UpdateDeath(gameTime);
                return;
            }

            if (ReadyState == ReadyState.MovingToPad)
            {
                HopToPad(gameTime);
                Body.Update(gameTime);
                return;
            }

            // Only a battle in progress takes the pad's input; elsewhere the frog stays put.
            MovementDirection = Vector3.Zero;
            if (Level.LevelState == LevelState.InProgress)
                HandleInput();

            base.Update(gameTime);

            TouchObjects();

            // The HUD's number climbs a tenth of the gap a frame, at least one point.
            if (DisplayScore < Score)
                DisplayScore += Math.Max(1, (Score - DisplayScore) / 10);
            else
                DisplayScore = Score;
        }

        void HandleInput()
        {
            GamePadState pad = InputManager.GetState(PlayerIndex);

            // Stick up is forward, toward -Z where the toads come from.
            MovementDirection = new Vector3(pad.ThumbSticks.Left.X, 0, -pad.ThumbSticks.Left.Y);

            if (InputManager.IsNewButtonPress(Buttons.A, PlayerIndex))
            {
                if (DragonFly != null || LillyPad != null || Tortoise != null)
                {
                    if (DragonFly != null) DragonFly.GoFree();
                    if (LillyPad != null) LillyPad.GoFree();
                    if (Tortoise != null) Tortoise.GoFree();
                    Jump(1);
                }
                else if (OnGround || state == PlayerState.Swimming)
                {
                    Jump(1);
                }
                else if (JumpCount < 2)
                {
                    Jump(2);
                    HumaniodBody.SetState(HumaniodBody.ActionState.Flip);
                }
            }

            if (InputManager.IsNewButtonPress(Buttons.X, PlayerIndex) &&
                Spear != null && state != PlayerState.Swimming)
            {
                Arms.SetState(FrogArms.ActionState.ThrowingLeft);
            }

            if (InputManager.IsNewButtonPress(Buttons.B, PlayerIndex))
                Tongue.StickOut();

            // A mount's weapon fires while Y is held, as fast as the weapon allows.
            if (pad.IsButtonDown(Buttons.Y))
            {
                if (Tortoise != null)
                    Tortoise.Attack();
                else if (DragonFly != null)
                    DragonFly.Attack();
                else if (LillyPad != null)
                    LillyPad.Attack();
                else if (Bomb != null && InputManager.IsNewButtonPress(Buttons.Y, PlayerIndex))
                    Arms.SetState(FrogArms.ActionState.ThrowingRight);
            }
        }

        void Jump(int jumpCount)
        {
            JumpCount = jumpCount;
            CurrentGravityPull = -Legs.JumpSpeed;
            Legs.SetState(FrogLegs.ActionState.Jumping);
            AudioManager.PlayCue("Jump");
        }

        /// <summary>
        /// Eggs hatch, multipliers raise the level's multiplier, a bomb goes into a free off hand
        /// and a free lily pad is ridden when the frog comes down on it.
        /// </summary>
        void TouchObjects()
        {
            foreach (PickUp pickUp in Level.Pickups)
            {
                if (pickUp.Delete || Vector3.Distance(pickUp.Position, Position) >= 1)
                    continue;

                if (pickUp is Egg)
                {
                    ((Egg)pickUp).Hatch(this);
                }
                else if (pickUp is Multiplier)
                {
                    Level.Multiplier += 0.5f;
                    AudioManager.PlayCue("Upgrade");
                    pickUp.Delete = true;
                }
                else if (pickUp is Bomb && Bomb == null)
                {
                    Bomb = (Bomb)pickUp;
                    Bomb.GetItem(Arms.Socket_Offhand, this, true);
                    // The list changes, so the loop ends here.
                    Level.Pickups.Remove(pickUp);
                    break;
                }
            }

            if (DragonFly != null || LillyPad != null || Tortoise != null || CurrentGravityPull < 0)
                return;
            foreach (LillyPad pad in Level.LillyPads)
            {
                if (pad.State == LillyPadState.Normal && pad.Owner == null &&
                    Vector3.Distance(pad.Position, Position) < 1)
                {
                    pad.TakeControl(this);
                    Legs.SetState(FrogLegs.ActionState.None);
                    SetState(PlayerState.Idle);
                    break;
                }
            }
        }

        public override void UpdateMovement(GameTime gameTime)
        {
            float time = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // A rider sits on its mount, which reads MovementDirection to steer.
            if (DragonFly != null)
            {
                Position = DragonFly.Position + new Vector3(0, 0.2f, 0);
                UpdateBounds();
            }
            else if (LillyPad != null)
            {
                Position = LillyPad.Position + new Vector3(0, BoundingSphere.Radius, 0);
                UpdateBounds();
            }
            else if (Tortoise != null)
            {
                Position = Tortoise.Position + new Vector3(0, BoundingSphere.Radius - 0.25f, 0);
                UpdateBounds();
            }
            else
            {
                Vector3 pos = MovementDirection;
                // A diagonal stick reaches past length 1; it is held to full speed.
                if (pos.Length() > 1)
                    pos.Normalize();
                pos *= movementSpeed * time;

                if (ForceTime > 0)
                {
                    ForceTime -= time;
                    pos += ForceVelocity * time;
                }

                pos.Y -= CurrentGravityPull * time;

                float groundHeight;
                MoveBoundingSphereCheckCollision(pos, 0, out groundHeight, Level.PlayerXMargin, 0);

                // Half a unit under the surface the frog floats and swims, as a toad does.
                if (BoundingSphere.Center.Y <= Terrain.WaterHeight - 0.5f)
                {
                    BoundingSphere.Center.Y = Terrain.WaterHeight - 0.5f;
                    CurrentGravityPull = 0;
                    JumpCount = 0;
                    SetState(PlayerState.Swimming);
                    if (pos.X != 0 || pos.Z != 0)
                        Splash(1);
                }
                else
                {
                    SetState(PlayerState.Idle);
                    if (OnGround)
                    {
                        JumpCount = 0;
                        if (pos.X != 0 || pos.Z != 0)
                        {
                            Legs.SetState(FrogLegs.ActionState.Walking);
                            Arms.SetState(FrogArms.ActionState.Walking);
                        }
                        else
                        {
                            Legs.SetState(FrogLegs.ActionState.None);
                            Arms.SetState(FrogArms.ActionState.None);
                        }
                    }
                    else
                    {
                        UpdateGravity(gameTime);
                    }
                }

                // The view scrolls on, and a frog on foot is kept inside it.
                if (Level.LevelState == LevelState.InProgress)
                    BoundingSphere.Center.Z = MathHelper.Clamp(BoundingSphere.Center.Z, Level.MinViewableZ + 1, Level.MaxViewableZ - 1);

                UpdatePosition();
            }
        }

        #endregion

        #region Die

        /// <summary>
        /// The frog falls back, lets go of its mount and is out of the battle.
        /// </summary>
        public override void Die()
        {
            HumaniodBody.SetState(HumaniodBody.ActionState.Die);
            Arms.SetState(FrogArms.ActionState.None);
            Legs.SetState(FrogLegs.ActionState.None);

            if (LillyPad != null)
                LillyPad.GoFree();
            if (DragonFly != null)
                DragonFly.GoFree();
            if (Tortoise != null)
                Tortoise.GoFree();
        }

        /// <summary>
        /// A dead frog drops onto the ground or the water and lies there.
        /// </summary>
        void UpdateDeath(GameTime gameTime)
        {
            float floor = Math.Max(Level.Terrain.FindGroundHeight(Position), Terrain.WaterHeight) + BoundingSphere.Radius;
            if (Position.Y > floor)
            {
                UpdateGravity(gameTime);
                Position.Y = Math.Max(floor, Position.Y - CurrentGravityPull * (float)gameTime.ElapsedGameTime.TotalSeconds);
                UpdateBounds();
            }
            Body.Update(gameTime);
        }

        #endregion

        #region Weapons

        /// <summary>
        /// Throw1 of the left arm lets the spear go and of the right arm the bomb; Throw2 hands
        /// the frog a new spear.
        /// </summary>
        void AnimationCallback(Animation animation)
        {
            switch (animation.ID)
            {
                case AnimEnum.FrogArm_Throw1:
                    if (Arms.State == FrogArms.ActionState.ThrowingLeft)
                        ThrowSpear();
                    else
                        ThrowBomb();
                    break;
                case AnimEnum.FrogArm_Throw2:
                    if (Spear == null)
                    {
                        Spear = new Spear(Vector3.Zero);
                        Spear.SetForPlayer();
                        Arms.Socket_Spear.AttachObject(Spear);
                    }
                    break;
            }
        }

        /// <summary>
        /// Throws toward -Z, tilted up or down toward a toad ahead when there is one.
        /// </summary>
        void ThrowSpear()
        {
            if (Spear != null)
            {
                Spear.SetPosition(Vector3.Zero);
                Arms.Socket_Spear.DetachObject();
                Level.MiscObjects.Add(Spear);

                Vector3 direction = Vector3.Forward;
                float? slope = AIHelper.YSlopeOfEnemy(Team, -1, Spear.Position, 5.0f, 2.0f, 0.5f);
                if (slope.HasValue)
                    direction.Y = slope.Value;

                Spear.Throw(direction, this);
                Spear = null;
            }
        }

        void ThrowBomb()
        {
            if (Bomb != null)
            {
                Arms.Socket_Offhand.DetachObject();
                Level.MiscObjects.Add(Bomb);
                Bomb.Throw(-1);
                Bomb = null;
            }
        }

        #endregion
    }
}
