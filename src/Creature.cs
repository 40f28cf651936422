using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;


namespace MasterPiece
{

    // This is a class you should inherit from. I've defined some helpful things
    // but obviously you may need to add a lot more functions and member varibles
    // as you add movement and animation.
    public abstract class Creature : GameObject
    {
        public MechanicalObject Body;// The main torso


        private float _groundDistanceFromWaist=0;// This has public get;set; defined lower
        public float GroundDistanceFromWaist
        {
            get { return _groundDistanceFromWaist; }
            set { _groundDistanceFromWaist = value; }
        }

        public float Health = 100f;
        public int MaxHealth = 100;

        public int Team = 0;//0= Good Guy ;1= Bad Guy

        public int ScoreProvided = 10;

        public CreatureState CreatureState = CreatureState.Normal;

        /// <summary>
        /// Mixed units: radians for CurYaw and degrees for TargetYaw; convert before comparing.
        /// </summary>
        public float CurYaw;// This is in radians, but TargetYaw is in degrees.
        public float TargetYaw; 


        public Vector3 MovementDirection;

        public bool CanMove;

        public Vector3 ForceVelocity = Vector3.Zero;
        public float ForceTime = 0f;

        public Creature()
            : base()
        {
            CurrentGravityPull = 0;
            OnGround = false;
            CollisionType = CollisionType.Sphere; ;
            CanMove = true;
            CurYaw = 0f;
            RotationDegree = 0;
        }

        // This will find the height of an object, given the xzForward 
        // vector, that is in the direction that b is facing, and also
        // degree threshold out to the side that is tolerable.
        // It returns the Y value of that object.
        // Right now it only checks for player vs toad warrior.
        public float GetTargetYPos(Vector3 forward, float degreeThreshold)
        {
            float yPos = 0;
            float minDegrees = 360f;
            float diffDegrees = 0;

            if (this is Player)
            {
                // Search all toadwarriors

                foreach (Creature creature in Level.ToadWarriors)
                {
                    // The angle is measured to the direction from this creature to the warrior.
                    diffDegrees = Math.Abs(Helper.FindAngleBetween(Helper.Vector3to2(creature.Position - Position),Helper.Vector3to2(forward)));
                        
                    if (diffDegrees < minDegrees && diffDegrees <= degreeThreshold)
                    {
                        minDegrees = diffDegrees;
                        yPos = creature.Position.Y;
                    }
                }
            }

            return yPos;
        }

        public virtual void UpdateMovement(GameTime gameTime)
        {

        }

        public void ApplyForce(Vector3 forceVelocity, float seconds)
        {
                ForceVelocity = forceVelocity;
                ForceTime = seconds;
        }

        /// <summary>
        /// damageDealt is capped at the health left, so score never counts overkill; Health is a
        /// float, so 30.5 left is counted as 30.
        /// </summary>
        public void TakeDamage(Creature dealer, int damage,Vector3 hitPos)
        {
            int damageDealt = damage;

            // Add blood
            for (int i = 0; i < damage; i++)
            {
                Level.BloodSystem.AddParticle(hitPos, Vector3.Zero);
            }

            if (Health - damage < 0)
                damageDealt = (int)Health;


            // Players take 7 percent and team 1 takes 25 percent; 25 damage costs a player 1.75
            // health and an enemy 6.25.
            if (this is Player)
            {
                InputManager.Rumble_Player((Player)this, MathHelper.Lerp(0.25f, 0.6f, damage / 100f), .125f);
                Health -=damage*.07f;
            }
            else if (Team == 1)
            {
                Health -= damage * .25f;
            }
            else
            {
                Health -= damage;
            }
            
            if (dealer is Player)
            {
                ((Player)dealer).DamageDelt += damageDealt;
            }
           
            // Death runs on every hit while Health stays at or below zero, so kills and Die can
            // repeat unless something takes the creature out of play.
            if (Health <= 0)
            {
                if (dealer is Player)
                {
                    
                    if (this is Player)
                    {
                        ((Player)dealer).FriendsKilled++;
                    }
                    else
                    {

                        ((Player)dealer).Kills++;
                        ((Player)dealer).Score+= (int)(ScoreProvided*Level.Multiplier);
                    }
                }

                Die();
            }
        }

        public override void Update(GameTime gameTime)
        {
            // Movement runs before the body update so parts follow this frame's position.
            UpdateMovement(gameTime);

            Body.Update(gameTime);
        }

        public override void SetPosition(Vector3 newPosition)
        {
            base.SetPosition(newPosition);
            Body.SetPosition(newPosition);
        }

        public virtual void Die()
        {
        }
        public override void Draw()
        {
            Body.Draw();
        }
    }

    #region Animation Class

    /// <summary>
    /// Interpolates from KeyFrame1 to KeyFrame2 over AnimationTime, then continues with
    /// NextAnimation if one is set.
    /// </summary>
    public class Animation
    {
        // Key Frames
        public KeyFrame KeyFrame1;
        public KeyFrame KeyFrame2;

        // Animation Settings
        public TimeSpan AnimationTime;
        public Animation NextAnimation;

        // Animation ID
        public AnimEnum ID = AnimEnum.None;

        /// <summary>
        /// A non-null prev gets its NextAnimation overwritten to point here. Combined with next,
        /// this can close a loop.
        /// </summary>
        public Animation(float seconds, Animation next = null, Animation prev = null)
        {
            AnimationTime = TimeSpan.FromSeconds(seconds);
            NextAnimation = next;
            
            if(prev != null)
            {
                prev.NextAnimation = this;
            }
        }
    }

    #endregion

    #region Socket Class

    /// <summary>
    /// Holds one object at a fixed offset on Parent. OrigOffset keeps the offset given at
    /// construction.
    /// </summary>
    public class Socket
    {
        public MechanicalObject Object;
        public Vector3 Offset;
        public Vector3 OrigOffset;
        public Matrix RotationOffset;
        public GameObject Parent;

        public Socket(GameObject parent, Vector3 offset, Matrix rotationOffset)
        {
            Object = null;
            Offset = offset;
            OrigOffset = Offset;
            Parent = parent;
            RotationOffset = rotationOffset;
        }

        /// <summary>
        /// A null object is ignored. The object takes the socket's parent, offset and rotation, and
        /// its local position is zeroed so it sits exactly at the offset.
        /// </summary>
        public void AttachObject(MechanicalObject obj)
        {
            if (obj == null) return;

            Object = obj;
            obj.Parent = Parent;
            obj.ParentOffset = Offset;
            obj.RotationtOffset = RotationOffset;
            obj.SetPosition(Vector3.Zero);
        }

        /// <summary>
        /// This can be called on an empty socket. Object is always cleared.
        /// </summary>
        public void DetachObject()
        {
            if (Object != null)
            {
                Object.Parent = null;
            }

            Object = null;
        }
    }

    #endregion
}
