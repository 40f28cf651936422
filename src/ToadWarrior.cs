/*
 * Drives one enemy frog. The constructor rolls one of three types, each with its own size, colour,
 * speed, health, jump rhythm and weapon. Update then runs a small state machine: it searches for
 * the closest enemy ahead, pursues it while checking now and then for incoming projectiles to
 * sidestep, and fires timed attacks. Attacks start arm animations, and AnimationCallback throws or
 * re-arms the spear, tomahawk or bomb when those animations signal. UpdateMovement either pins the
 * frog to its mount or walks, jumps, swims and falls it; once health reaches zero, Update hands
 * over to UpdateDeath, which sinks the body until it is deleted.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MasterPiece
{
    public class ToadWarrior : Creature
    {
        /// <summary>
        /// Current behaviour: Searching picks a target, PursuingTarget chases and attacks it, and
        /// Evading sidesteps for evadeTime seconds before falling back to Searching.
        /// </summary>
        public AIState AIState = AIState.Searching;

        /// <summary>
        /// Reset to zero whenever the frog lands or enters the water.
        /// </summary>
        public int JumpCount = 0;

        /// <summary>
        /// Legs, body and arms form the animated rig; the constructor attaches legs and arms to
        /// sockets on the body.
        /// </summary>
        public FrogLegs Legs;
        public HumaniodBody HumaniodBody;
        public FrogArms Arms;

        /// <summary>
        /// At most one mount is expected; UpdateMovement, SetAttackRange and TryAttack check them
        /// in a fixed order and use the first one set.
        /// </summary>
        public DragonFly DragonFly = null;
        public LillyPad LillyPad = null;
        public Tortoise Tortoise = null;
        
        /// <summary>
        /// Currently held weapons; each is nulled when thrown and recreated by the second
        /// throw-animation event.
        /// </summary>
        public Spear Spear = null;
        public Tomahawk Tomahawk = null;
        public Bomb Bomb = null;

        public bool Swimming = false;
        public float DetectionRadius = 30.0f;

        /// <summary>
        /// Only X is read in the shown code: PersueTarget gives up on a target more than this far
        /// to either side.
        /// </summary>
        public Vector3 DetectionRange = new Vector3(20, 6, 30);

        /// <summary>
        /// Half-extents of a box around the frog; TryAttack fires only while the target lies inside
        /// it on every axis.
        /// </summary>
        public Vector3 AttackRange;

        public Creature Target = null;
        public Vector3 Destination;
        public Vector3 RoamingDirection = Vector3.Zero;

        //Monster Stats...

        private static float avgSpearTime = 0;
        /// <summary>
        /// These averages and spreads are static, so every toad shares them, and each constructor
        /// assigns them again.
        /// </summary>
        private static float spearDelta = 0;

        private static float avgBombTime = 0;
        private static float bombDelta = 0;

        private static float avgRocketTime = 0;
        private static float rocketDelta = 0;

        private static float avgTorpedoTime = 0;
        private static float torpedoDelta = 0;

        private static float avgMachineGunTime = 0;

        /// <summary>
        /// Countdowns in seconds: Attack1 gates the left-arm spear or tomahawk throw, Attack2 gates
        /// the mount weapon or bomb.
        /// </summary>
        public float TimeTellAttack1 = 0;
        public float TimeTellAttack2 = 0;

        private float avgJumpTime = 0;
        private float jumpDelta = 0;
        /// <summary>
        /// Counts down in UpdateMovement; a jump starts when it reaches zero while the frog is
        /// grounded or swimming.
        /// </summary>
        private float TimeTellJump = 0;

        private Vector3 evadeDirection = Vector3.Zero;
        private float evadeTime = 0;
        /// <summary>
        /// Seconds until the next projectile scan while pursuing, so the first scan comes one
        /// second into a pursuit.
        /// </summary>
        private float nextEvade = 1.0f;

        private float movementSpeed = 1.0f;

        private Color color;
        public Color Color
        {
            get { return color; }
            set { color = value; }
        }

        public ToadType ToadType = ToadType.Jumper;

        public ToadWarrior(Vector3 newPosition)
        {
            Position = newPosition;

            Legs = new FrogLegs();

            Arms = new FrogArms();
            Arms.CreatureCallBack = AnimationCallback;


            HumaniodBody = new HumaniodBody();
            HumaniodBody.Parent = this;
            HumaniodBody.Socket_Torso.AttachObject(Legs);
            HumaniodBody.Socket_Arms.AttachObject(Arms);

            Body = HumaniodBody;

            Vector3 scale = Vector3.One;


            // Each of the three cases sets type, scale, colour, speed, health and average jump
            // interval. The Suicide type's negative interval switches jumping off entirely.
            switch (Level.Random.Next(1, 4))
            {
                case 1://Bruiser
                    ToadType = ToadType.Bruiser;
                    scale = new Vector3(1.15f, 1.15f, 1.15f);
                    HumaniodBody.color = Helper.GetRandomColor(Color.Orange.ToVector3(), Color.Yellow.ToVector3());
                    movementSpeed = 2.0f;
                    Health = 100.0f;
                    avgJumpTime = 4;
                    break;
                case 2://Jumper
                    ToadType = ToadType.Jumper;
                    HumaniodBody.color = Helper.GetRandomColor(Color.Teal.ToVector3(), Color.Lime.ToVector3());
                    movementSpeed = 4.0f;
                    Health = 100.0f;
                    avgJumpTime = 2.0f;
                    break;
                case 3://Suicider
                    ToadType = ToadType.Suicide;
                    scale = new Vector3(0.85f, 0.85f, 0.85f);
                    HumaniodBody.color = Helper.GetRandomColor(Color.HotPink.ToVector3(), Color.Fuchsia.ToVector3());
                    movementSpeed = 6.0f;
                    Health = 75.0f;
                    avgJumpTime = -1;
                    break;
            }

            // Spread of the jump timer at 30% of the average. For example, a Bruiser's 4 s gives a
            // delta of 1.2, so jumps come every 2.8 to 5.2 s, and a Jumper's 2 s gives 1.4 to 2.6
            // s.
            jumpDelta = avgJumpTime * 0.3f;

            // Limbs copy the body colour rolled above so the whole frog matches.
            Legs.leftLeg.color = HumaniodBody.color;
            Legs.rightLeg.color = HumaniodBody.color;
            Arms.leftArm.color = HumaniodBody.color;
            Arms.rightArm.color = HumaniodBody.color;

            Legs.SetWalkSpeed(movementSpeed);

            // A half turn about Y, so the model faces the direction it walks (Vector3.Backward,
            // +Z).
            RotationMatrix = Matrix.CreateRotationY(MathHelper.ToRadians(180));

            // Bruisers carry a tomahawk; the other two types carry a spear.
            if (ToadType == ToadType.Bruiser)
            {
                Tomahawk = new Tomahawk(Vector3.Zero);
                Arms.Socket_Tomahawk.AttachObject(Tomahawk);
                Tomahawk.Owner = this;
            }
            else
            {
                Spear = new Spear(Vector3.Zero);
                Arms.Socket_Spear.AttachObject(Spear);
                Spear.Owner = this;
            }

            HumaniodBody.SetScale(scale, true);

            CollisionType = CollisionType.Sphere;
            // Collision radius scales with the frog: 0.8625 for a Bruiser, 0.6375 for a Suicider.
            BoundingSphere = new BoundingSphere(Vector3.Zero, 0.75f * scale.X);
            UpdateBounds();

            AIState = AIState.Searching;

            // With a 3 s average and a 1.2 spread, spear or tomahawk throws come every 1.8 to 4.2
            // s once the first attack has fired.
            avgSpearTime = 3.0f;
            spearDelta = avgSpearTime * 0.4f;

            avgBombTime = 10.0f;
            bombDelta = avgSpearTime * 0.4f;

            avgRocketTime = 3.0f;
            rocketDelta = avgSpearTime * 0.3f;

            avgTorpedoTime = 1.5f;
            torpedoDelta = avgSpearTime * 0.2f;

            avgMachineGunTime = 0.2f;

            DetectionRange = new Vector3(20, 6, 30);
        }

        #region Movement

        public override void UpdateMovement(GameTime gameTime)
        {
            // Frame time in seconds; every speed and timer below is scaled by it.
            float time = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // While mounted, the frog's own movement, jumping and gravity are skipped and its
            // position simply follows the mount with a small vertical offset.
            if (DragonFly != null)
            {
                Position.X = DragonFly.Position.X;
                Position.Y = DragonFly.Position.Y + 0.2f;
                Position.Z = DragonFly.Position.Z;

                UpdateBounds();
            }
            else if (LillyPad != null)
            {
                Position.X = LillyPad.Position.X;
                Position.Y =LillyPad.Position.Y + BoundingSphere.Radius;
                Position.Z = LillyPad.Position.Z;

                UpdateBounds();
            }
            else if (Tortoise != null)
            {
                Position.X = Tortoise.Position.X;
                Position.Y = Tortoise.Position.Y + BoundingSphere.Radius - 0.25f;
                Position.Z = Tortoise.Position.Z;

                UpdateBounds();
            }
            else
            {
                Vector3 pos = Vector3.Zero;

                // Direction is normalised and then scaled, so speed does not depend on the
                // vector's length. At speed 4 and 1/60 s that is about 0.067 units per frame.
                if (MovementDirection != Vector3.Zero)
                {
                    pos = MovementDirection;
                    pos.Normalize();
                    pos *= movementSpeed * time;
                }

                // An external push adds velocity until its timer runs out.
                if (ForceTime > 0)
                {
                    ForceTime -= time;
                    pos += ForceVelocity * time;
                }

                if (avgJumpTime > 0)
                {
                    TimeTellJump -= time;

                    // A jump sets a negative gravity pull, which the subtraction below turns into
                    // upward motion. The next jump time is then drawn uniformly inside average ±
                    // delta.
                    if ((OnGround || Swimming) && TimeTellJump <= 0)
                    {
                        Legs.SetState(FrogLegs.ActionState.Jumping);
                        TimeTellJump = MathHelper.Lerp(avgJumpTime - jumpDelta, avgJumpTime + jumpDelta, (float)Level.Random.NextDouble());
                        CurrentGravityPull = -Legs.JumpSpeed;
                    }
                }


                pos.Y -= CurrentGravityPull * time;

                float yy;

                // Collision is only resolved when there is some displacement this frame.
                if( pos != Vector3.Zero )
                    MoveBoundingSphereCheckCollision(pos, 0, out yy, Level.PlayerXMargin, 0);

                // Below half a unit under the water line, the frog is clamped to that depth and
                // switched to swimming with no gravity. It splashes only on the frame it first
                // enters.
                if (BoundingSphere.Center.Y <= Terrain.WaterHeight - 0.5f)
                {
                    // A frog that lands in the water splashes.
                    if (!Swimming)
                    {
                        for (int i = 0; i < 20; i++)
                            Level.WaterSystem.AddParticle(BoundingSphere.Center, Vector3.Up);
                    }

                    JumpCount = 0;

                    BoundingSphere.Center.Y = Terrain.WaterHeight - 0.5f;

                    Swimming = true;
                    HumaniodBody.SetState(HumaniodBody.ActionState.Swim);
                    Legs.SetState(FrogLegs.ActionState.Swimming);
                    CurrentGravityPull = 0;
                }
                else
                {
                    // Leaving the water stops the swim animation over a quarter second.
                    if (Swimming)
                    {
                        HumaniodBody.StopAnimation(0.25f);
                        Swimming = false;
                    }

                    if (OnGround)
                    {
                        CurrentGravityPull = 0;
                        JumpCount = 0;
                        // The walk animation plays only when there is forward or backward (Z)
                        // motion this frame; sideways-only movement leaves the legs idle.
                        if (pos.Z != 0)
                        {
                            Legs.SetState(FrogLegs.ActionState.Walking);
                        }
                        else
                        {

                            Legs.SetState(FrogLegs.ActionState.None);
                        }
                    }
                    else
                    {
                        UpdateGravity(gameTime);
                    }
                }

                UpdatePosition();
            }
        }

        public void ExplodeTimeBomb(Creature theOwner)
        {
            // Only Suicide frogs detonate. The bomb is spawned at the frog's position with 60–100
            // damage and credited to the given owner.
            if (ToadType == ToadType.Suicide)
            {
                Bomb = new Bomb(Position);
                Bomb.DamageHigh = 100;
                Bomb.DamageLow = 60;
                Bomb.Owner = theOwner;
                Bomb.UpdateBounds();
                Bomb.Explode();
            }
        }

        public void TryEvade()
        {
            // Cleared first so that a scan finding no threat leaves no stale direction.
            evadeDirection = Vector3.Zero;

            foreach (GameObject gameObject in Level.MiscObjects)
            {
                // Only mechanical objects with an owner on a team other than 0 count as threats.
                if (gameObject is MechanicalObject)
                {
                    if (((MechanicalObject)gameObject).Owner == null)
                        continue;

                    if (((MechanicalObject)gameObject).Owner.Team == 0)
                        continue;

                    float distance = Vector3.Distance(Position, gameObject.Position);
                    float differenceX = Math.Abs(Position.X - gameObject.Position.X);


                    if (gameObject is Spear || gameObject is Torpedo)
                    {
                        // Spears and torpedoes are dodged only when within one unit sideways and
                        // not behind the frog in Z. The sidestep points away from the projectile:
                        // a frog at X=2 and a spear at X=1.5 gives +0.5, so it moves toward +X.
                        if (differenceX > 1 || Position.Z > gameObject.Position.Z)
                            continue;
                        //left or right
                        evadeDirection.X = Position.X - gameObject.Position.X;

                        evadeTime = 0.3f;
                    }
                    else if (gameObject is Boomerang)
                    {
                        // Boomerangs use a wider three-unit lane and a longer half-second dodge.
                        if (differenceX > 3 || Position.Z > gameObject.Position.Z)
                            continue;
                        //left or right
                        evadeDirection.X = Position.X - gameObject.Position.X;

                        evadeTime = 0.5f;
                    }
                    else if (gameObject is Bomb)
                    {
                        // Bombs are dodged by sphere distance rather than by lane, for a full
                        // second.
                        if (distance > 10)
                            continue;
                        evadeDirection.X = Position.X - gameObject.Position.X;

                        evadeTime = 1.0f;
                    }
                    else if (gameObject is Rocket)
                    {
                        // Rockets within six units also zero the jump timer, so a frog that can
                        // jump does so on its next grounded movement update.
                        if (distance > 6)
                            continue;

                        TimeTellJump = 0;
                        evadeDirection.X = Position.X - gameObject.Position.X;

                        evadeTime = 0.5f;
                    }
                    else
                    {
                        continue;
                    }

                    // The sidestep has only an X component, so the frog stops advancing while
                    // evading.
                    evadeDirection.Y = 0;

                    // Returns on the first threat found, so only one projectile drives each dodge.
                    AIState = AIState.Evading;
                    return;
                }
            }

            // No threat was found: nothing to dodge.
            evadeTime = 0;
        }

        #endregion

        #region Die

        public override void Die()
        {
            HumaniodBody.SetState(HumaniodBody.ActionState.Die);

            Arms.SetState(FrogArms.ActionState.None);
            Legs.SetState(FrogLegs.ActionState.None);


            // Any mount is released so it carries on without a rider.
            if (LillyPad != null)
                LillyPad.GoFree();

            if (DragonFly != null)
                DragonFly.GoFree();

            if (Tortoise != null)
                Tortoise.GoFree();


            // Lerp from 0 to 1 returns the random value itself. That gives about a 10% chance of a
            // bomb pickup, and a multiplier pickup otherwise.
            float chance = MathHelper.Lerp(0, 1.0f, (float)Level.Random.NextDouble());

            if (chance <= 0.1)
            {
                PickUp.TryDropItem(PickUpType.Bomb, Position, 1.0f);
            }
            else
                PickUp.TryDropItem(PickUpType.Multiplier, Position, 1.0f);
        }

        public void UpdateDeath(GameTime gameTime)
        {
            float time = (float)gameTime.ElapsedGameTime.TotalSeconds;

            Vector3 movementVector = Vector3.Zero;

            // A push still applies while airborne after death, but it is ignored once the corpse
            // is grounded.
            if (ForceTime > 0 && !OnGround)
            {
                ForceTime -= time;
                movementVector += ForceVelocity * time;
            }

            if (!OnGround)
            {
                UpdateGravity(gameTime);

                movementVector.Y -= CurrentGravityPull * time;
            }
            else
            {
                // On the ground the corpse sinks at one unit per second instead of falling.
                CurrentGravityPull = 0;
                movementVector.Y -= 1.0f * time;
            }

            Position += movementVector;

            float ground = Level.Terrain.FindGroundHeight(Position);

            // Being at or below either the terrain or the water line counts as grounded.
            if (Position.Y > ground && Position.Y > Terrain.WaterHeight)
            {
                OnGround = false;
            }
            else
            {
                OnGround = true;

                // The corpse is removed once it has sunk a full unit below the terrain.
                if (Position.Y + 1f <= ground)
                {
                    Delete = true;
                }
            }

            Body.Update(gameTime);
        }

        #endregion

        #region Update

        public override void Update(GameTime gameTime)
        {
            float time = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // Dead frogs skip AI and base.Update entirely and only run the sinking logic.
            if (Health <= 0)
            {
                UpdateDeath(gameTime);
                return;
            }
            else
            {
                switch (AIState)
                {
                    case AIState.Searching:

                        // While searching, the frog keeps walking forward along +Z and looks for
                        // the nearest enemy within DetectionRadius.
                        MovementDirection = Vector3.Backward;
                        Target = AIHelper.GetClosestEnemy(Position, DetectionRadius, Team, RotationMatrix.Forward.Z);

                        if (Target != null)
                        {
                            AIState = AIState.PursuingTarget;
                        }
                        break;

                    case AIState.PursuingTarget:

                        // Projectile scans are spaced a random 0.5 to 1.5 s apart rather than run
                        // every frame.
                        nextEvade -= time;
                        if (nextEvade <= 0)
                        {
                            TryEvade();
                            nextEvade = MathHelper.Lerp(0.5f, 1.5f, (float)Level.Random.NextDouble());
                        }

                        PersueTarget(gameTime);

                        TryAttack(gameTime);

                        break;
                    case AIState.Evading:

                        // Attacks keep running during a dodge. The dodge lasts until evadeTime
                        // expires and then returns to Searching, not straight to pursuit.
                        evadeTime -= time;
                        if (evadeTime <= 0)
                        {
                            AIState = AIState.Searching;
                        }

                        MovementDirection = evadeDirection;

                        TryAttack(gameTime);

                        break;
                }

                base.Update(gameTime);

                // A frog that gets four units past the farthest visible Z has escaped; the escape
                // is counted and the score multiplier is reset to 1.
                if (Position.Z > Level.MaxViewableZ + 4)
                {
                    Delete = true;

                    if (Health > 0)
                    {
                        Level.Escaped++;
                        Level.Multiplier = 1.0f;
                    }
                }
            }
        }

        public void PersueTarget(GameTime gameTime)
        {
            // Defaults to forward so the frog keeps advancing if the target is lost or on top of
            // it.
            MovementDirection = Vector3.Backward;

            if (Target == null)
            {
                AIState = AIState.Searching;
                return;
            }

            Vector3 targetDirection = Target.Position - Position;
            // The target is dropped when it strays more than DetectionRange.X sideways or falls
            // behind the frog in Z.
            if (Math.Abs(targetDirection.X) > DetectionRange.X || Target.Position.Z < Position.Z)
            {
                AIState = AIState.Searching;
            }
            else
            {
                if (targetDirection != Vector3.Zero)
                    MovementDirection = targetDirection;

                // When riding a lily pad or tortoise, the forward component is cut to a third
                // before normalising, so the chase favours sideways moves. For example, (3,0,9)
                // becomes (3,0,3), about (0.71,0,0.71) after normalising.
                if (LillyPad != null || Tortoise != null)
                {
                    MovementDirection.Z /= 3;
                }

                MovementDirection.Normalize();
            }
        }

        #endregion

        #region Arms

        /// <summary>
        /// Animation events raised by the arms: the first throw event releases the held weapon, and
        /// the second restores a weapon to the matching socket.
        /// </summary>
        private void AnimationCallback(Animation animation)
        {
            switch (animation.ID)
            {
                //Toadie Throws With His Left Arm!
                case (AnimEnum.FrogArm_Throw1):

                    // A left-arm throw uses the spear or tomahawk; any other arm state at this
                    // event is treated as the right-arm bomb throw.
                    if (Arms.State == FrogArms.ActionState.ThrowingLeft)
                    {
                        if (Spear != null)
                        {
                            ThrowSpear();
                        }
                        else if (Tomahawk != null)
                        {
                            ThrowTomahawk();
                        }
                    }
                    else
                        ThrowBomb();//Toadie Throws With His Right Arm!

                    break;
                case (AnimEnum.FrogArm_Throw2):

                    // Re-arming uses the frog's type, so a Bruiser gets a tomahawk back and the
                    // others a spear.
                    if (ToadType == ToadType.Bruiser)
                    {
                        if (Tomahawk == null)
                        {
                            Tomahawk = new Tomahawk(Vector3.Zero);
                            Arms.Socket_Tomahawk.AttachObject(Tomahawk);
                        }
                    }
                    else
                    {
                        if (Spear == null)
                        {
                            Spear = new Spear(Vector3.Zero);
                            Arms.Socket_Spear.AttachObject(Spear);
                        }
                    }
                    break;
            }
        }

        #endregion

        #region Weapons

        #region ThrownWeapons

        #region Bombs

        public void ThrowBomb()
        {
            // Does nothing without a held bomb. Otherwise the bomb is detached from the off-hand
            // socket, added to the level's objects and thrown; clearing the field lets TryAttack
            // create a fresh one next time.
            if (Bomb != null)
            {
                Arms.Socket_Offhand.DetachObject();
                Level.MiscObjects.Add(Bomb);
                Bomb.Throw(1);
                Bomb = null;
            }
        }

        #endregion

        public float NextTorpedoAttack()
        {
            // Uniform pick in 0.9 to 2.1 s (1.5 ± 0.6).
            return MathHelper.Lerp(avgTorpedoTime - torpedoDelta, avgTorpedoTime + torpedoDelta, (float)Level.Random.NextDouble());
        }

        public float NextRocketAttack()
        {
            // Uniform pick in 2.1 to 3.9 s (3 ± 0.9).
            return MathHelper.Lerp(avgRocketTime - rocketDelta, avgRocketTime + rocketDelta, (float)Level.Random.NextDouble());
        }

        public void SetAttackRange()
        {
            // The mount's weapon sets the secondary attack's range and first delay. The mounts are
            // checked in a fixed order: tortoise, dragonfly, lily pad.
            PickUp weapon = null;

            if (Tortoise != null)
            {
                weapon = Tortoise.Weapon;
            }
            else if (DragonFly != null)
            {
                weapon = DragonFly.Weapon;
            }
            else if (LillyPad != null)
            {
                weapon = LillyPad.Weapon;
            }

            // Default box: 3 sideways, 5 vertically, 30 ahead or behind. Mount weapons override
            // only X and Y.
            AttackRange.X = 3.0f;
            AttackRange.Y = 5.0f;
            AttackRange.Z = 30.0f;

            if (weapon != null)
            {

                if (weapon is MachineGun)
                {
                    TimeTellAttack2 = avgMachineGunTime;
                    AttackRange.X = 4.0f;
                    AttackRange.Y = 4.0f;
                }
                else if (weapon is TorpedoTube)
                {
                    TimeTellAttack2 = NextTorpedoAttack();
                    AttackRange.X = 6.0f;
                    AttackRange.Y = 3.0f;
                }
                else if (weapon is RocketLauncher)
                {
                    TimeTellAttack2 = NextRocketAttack();
                    AttackRange.X = 10.0f;
                    AttackRange.Y = 5.0f;
                }
            }
            else
            {
                // An unmounted frog's secondary attack is the bomb, first due in 8.8 to 11.2 s (10
                // ± 1.2).
                TimeTellAttack2 = MathHelper.Lerp(avgBombTime - bombDelta, avgBombTime + bombDelta, (float)Level.Random.NextDouble());
            }

            // The first spear or tomahawk throw comes sooner than later ones, after 0.5 to 1 s.
            TimeTellAttack1 = MathHelper.Lerp(0.5f, 1.0f, (float)Level.Random.NextDouble());

        }

        public void TryAttack(GameTime gameTime)
        {
            if (Target == null)
                return;

            float time = (float)gameTime.ElapsedGameTime.TotalSeconds;

            //secondary
            TimeTellAttack2 -= time;

            Vector3 targetDirection = Target.Position - Position;
            // Target must be within AttackRange on all three axes; otherwise neither attack
            // proceeds and the primary timer is paused.
            if (Math.Abs(targetDirection.X) > AttackRange.X || Math.Abs(targetDirection.Y) > AttackRange.Y || Math.Abs(targetDirection.Z) > AttackRange.Z)
                return;

            if (TimeTellAttack2 <= 0)
            {
                // Mount order again: tortoise fires every 0.2 s, dragonfly on the rocket timer,
                // lily pad on the torpedo timer.
                if (Tortoise != null)
                {
                    TimeTellAttack2 = avgMachineGunTime;
                    Tortoise.Attack();
                }
                else if (DragonFly != null)
                {
                    TimeTellAttack2 = NextRocketAttack();
                    DragonFly.Attack();
                }
                else if (LillyPad != null)
                {
                    TimeTellAttack2 = NextTorpedoAttack();
                    LillyPad.Attack();
                }
                else
                {
                    TimeTellAttack2 = MathHelper.Lerp(avgBombTime - bombDelta, avgBombTime + bombDelta, (float)Level.Random.NextDouble());

                    // A bomb is only drawn on land. It is attached to the off-hand socket and the
                    // right-arm throw animation starts; the arm's throw event later calls
                    // ThrowBomb.
                    if (Legs.State != FrogLegs.ActionState.Swimming)
                    {
                        Bomb = new Bomb(Vector3.Zero);
                        Bomb.GetItem(Arms.Socket_Offhand, this, false);

                        Arms.SetState(FrogArms.ActionState.ThrowingRight);
                    }
                }
            }

            TimeTellAttack1 -= time;
            if (TimeTellAttack1 <= 0)
            {
                // The timer resets even if no throw happens, such as while swimming or when no
                // weapon is held yet.
                TimeTellAttack1 = MathHelper.Lerp(avgSpearTime - spearDelta, avgSpearTime + spearDelta, (float)Level.Random.NextDouble());

                if (Legs.State != FrogLegs.ActionState.Swimming)
                {
                    if (Spear != null || Tomahawk != null)
                    {
                        Arms.SetState(FrogArms.ActionState.ThrowingLeft);
                    }
                }
            }
        }

        public void ThrowTomahawk()
        {
            if (Tomahawk != null)
            {
                // The weapon is reset to the socket origin before detaching, so it starts from the
                // frog's hand.
                Tomahawk.SetPosition(Vector3.Zero);
                Arms.Socket_Tomahawk.DetachObject();
                Level.MiscObjects.Add(Tomahawk);

                Vector3 Direction = Vector3.Backward;
                // Thrown forward along +Z, with a Y slope aimed at an enemy when AIHelper finds
                // one. Otherwise it flies level.
                float? slope = AIHelper.YSlopeOfEnemy(Team, 1, Tomahawk.Position, 5.0f, 2.0f, 0.5f);
                if (slope.HasValue)
                {
                    Direction.Y = slope.Value;
                }

                Tomahawk.Throw(Direction, this);
                // Cleared so TryAttack starts no new left-arm throw until the second throw event
                // re-arms the frog.
                Tomahawk = null;
            }
        }

        public void ThrowSpear()
        {
            if (Spear != null)
            {
                // Same sequence as the tomahawk: reset to the socket origin, detach, add to the
                // level, aim forward with an optional slope, throw, then clear the held spear.
                Spear.SetPosition(Vector3.Zero);
                Arms.Socket_Spear.DetachObject();
                Level.MiscObjects.Add(Spear);

                Vector3 Direction = Vector3.Backward;
                float? slope = AIHelper.YSlopeOfEnemy(Team, 1, Spear.Position, 5.0f, 2.0f, 0.5f);
                if (slope.HasValue)
                {
                    Direction.Y = slope.Value;
                }

                Spear.Throw(Direction, this);
                Spear = null;
            }
        }

        #endregion

        #endregion

        #region Draw

        public override void Draw()
        {
            base.Draw();
        }

        #endregion
    }
}
