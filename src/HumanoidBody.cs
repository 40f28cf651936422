/*
 * Holds two things. The first is a water-splash particle configuration. The second is
 * HumaniodBody, the frog model that carries a torso socket and an arms socket and runs
 * rotation-only animations. SetState is the entry point for the animations: it maps an ActionState
 * to one of the prebuilt Animation objects and skips requests for the state already recorded.
 * Reset drops straight back to no animation. AttachTimeBomb hangs a time bomb model on an extra
 * socket at the body's origin.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace MasterPiece
{
    /// <summary>
    /// Splash particles: up to 300 small particles with a half-second lifetime. They drift slowly
    /// in every direction and are pulled down by gravity.
    /// </summary>
    class WaterSystem : ParticleSystem
    {
        public WaterSystem()
        {
        }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "WaterSplash";

            settings.MaxParticles = 300;

            settings.Duration = TimeSpan.FromSeconds(.5f);


            settings.DurationRandomness = 1;

            // Give every particle a randomish velocity.
            settings.MinHorizontalVelocity = -.5f;
            settings.MaxHorizontalVelocity = .5f;

            settings.MinVerticalVelocity = -.5f;
            settings.MaxVerticalVelocity = .5f;

            // Add some gravity.
            settings.Gravity = new Vector3(0, -1, 0);

            settings.EndVelocity = .75f;

            settings.MinRotateSpeed = -1;
            settings.MaxRotateSpeed = 1;

            settings.MinStartSize = .25f;
            settings.MaxStartSize = .5f;

            settings.MinEndSize = .75f;
            settings.MaxEndSize = 2.0f;
        }
    }

    /// <summary>
    /// The models below are static initializers, so each is loaded once for all bodies.
    /// </summary>
    public class HumaniodBody : MechanicalObject
    {
        public enum ActionState
        {
            None,
            Flip,
            Swim,
            Spin,
            Die
        }
        
        static Model Model_Humanoid_Body = Phibian.Content.Load<Model>("Models/Frog");
        static Model Model_TimeBomb = Phibian.Content.Load<Model>("Models/TimeBomb");

        /// <summary>
        /// Records the action SetState last started. SetState compares against it to avoid
        /// restarting the animation that is already running.
        /// </summary>
        public ActionState State = ActionState.None;

        Animation Flip;
        Animation Spin;
        Animation Swim1;
        Animation Swim2;
        Animation FallBack;
        
        public Socket Socket_Torso;
        public Socket Socket_Arms;

        public HumaniodBody()
            : base(Model_Humanoid_Body)
        {
            Sockets = new System.Collections.Generic.List<Socket>();

            // The torso socket sits 0.4 forward on Z. The arms socket below sits 0.6 up on Y. Both
            // use identity rotation.
            Socket_Torso = new Socket(this, new Vector3(0f,0f,.4f), Matrix.Identity);
            Sockets.Add(Socket_Torso);

            Socket_Arms = new Socket(this, new Vector3(0,.6f, .1f), Matrix.Identity);
            Sockets.Add(Socket_Arms);

            // Pure green as RGB in the 0 to 1 range.
            color = new Vector3(0,1,0);


            // Set up animations.

            #region Flip
            Flip = new Animation(.5f, null, null);
            // Flip is a full -360 degree turn about X over half a second. Spin below is a full
            // +360 degree turn about Y.
            Flip.KeyFrame1.RotationDegees = new Vector3(0, 0, 0);
            Flip.KeyFrame2.RotationDegees = new Vector3(-360, 0, 0);
            #endregion

            #region Spin
            Spin = new Animation(.5f, null, null);
            Spin.KeyFrame1.RotationDegees = new Vector3(0, 0, 0);
            Spin.KeyFrame2.RotationDegees = new Vector3(0, 360, 0);
            #endregion

            #region Swim
            Swim1 = new Animation(.5f, null, null);
            // Swimming rocks the X rotation between -40 and -60 degrees. Swim2 is the return swing
            // and takes Swim1 in both of its Animation arguments; SetState starts only Swim1.
            Swim1.KeyFrame1.RotationDegees = new Vector3(-40, 0, 0);
            Swim1.KeyFrame2.RotationDegees = new Vector3(-60, 0, 0);
            
            Swim2 = new Animation(.5f, Swim1, Swim1);
            Swim2.KeyFrame1.RotationDegees = new Vector3(-60, 0, 0);
            Swim2.KeyFrame2.RotationDegees = new Vector3(-40, 0, 0);
            #endregion

            #region FallBack
            FallBack = new Animation(.6f, null, null);
            FallBack.KeyFrame1.RotationDegees = new Vector3(0, 0, 0);
            // Falling back tips the body 90 degrees about X over 0.6 seconds.
            FallBack.KeyFrame2.RotationDegees = new Vector3(90, 0, 0);
            #endregion

            UseBasicEffect = false;
        }

        public void AttachTimeBomb()
        {
            // Each call adds one more socket and one more bomb, so calling it twice leaves two
            // bombs at the origin.
            Socket socket = new Socket(this, Vector3.Zero, Matrix.Identity);
            Sockets.Add(socket);

            MechanicalObject timeBomb = new MechanicalObject(Model_TimeBomb) { color = Color.White.ToVector3(), specular = Vector3.One, UseBasicEffect = false };
            socket.AttachObject(timeBomb);
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }

        public void Reset()
        {
            State = ActionState.None;
            // This passes 0 to StopAnimation, while the None case in SetState passes .15f.
            StopAnimation(0f);
        }

        /// <summary>
        /// Sets state if we're not already in that state.
        /// </summary>
        public void SetState(ActionState newState)
        {
            // If no animation is running, State is forced back to None first. That way a request
            // for a recorded but no-longer-animating state, such as a second Flip, still starts
            // its animation.
            if (CurrentAnimation == null)
            {
                State = ActionState.None;
            }
            // A request for the current state does nothing, so calling SetState(Swim) every frame
            // does not restart the swim cycle.
            if (newState != State)
            {
                State = newState;
                switch (newState)
                {

                    case ActionState.None:
                        StopAnimation(.15f);
                        break;
                    case ActionState.Flip:
                        // Flip and Spin pass false as the second argument; Swim and Die pass true.
                        StartAnimation(Flip, false);
                        break;
                    case ActionState.Swim:
                        StartAnimation(Swim1, true);
                        break;
                    case ActionState.Spin:
                        StartAnimation(Spin, false);
                        break;
                    case ActionState.Die:
                        StartAnimation(FallBack, true);
                        break;
                }
            }
        }
    }
}
