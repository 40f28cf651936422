using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MasterPiece
{
    /// <summary>
    /// The pair of legs under a frog's body: each state plays its own looping or one-off swing of
    /// both legs about X.
    /// </summary>
    public class FrogLegs : MechanicalObject
    {
        public enum ActionState
        {
            None,
            Jumping,
            Walking,
            Swimming
        }

        static Model Model_FrogLeg = Phibian.Content.Load<Model>("Models/FrogLeg");

        Animation Animation_Idle1;
        Animation Animation_Idle2;
        Animation Animation_Run1;
        Animation Animation_Run2;
        Animation Animation_Jump1;
        Animation Animation_Jump2;
        Animation Animation_Swim1;
        Animation Animation_Swim2;

        public MechanicalObject leftLeg;
        public MechanicalObject rightLeg;
        public float JumpSpeed = 10f;
        public ActionState State = ActionState.None;

        public FrogLegs()
            : base(null)
        {
            leftLeg = new MechanicalObject(Model_FrogLeg);
            // Mirrored like the left arm.
            leftLeg.SetScale(new Vector3(-1, 1, 1), false);
            rightLeg = new MechanicalObject(Model_FrogLeg);

            Sockets = new List<Socket>();
            Socket leftLegSocket = new Socket(this, new Vector3(-.2f, -.2f, 0), Matrix.Identity);
            Socket rightLegSocket = new Socket(this, new Vector3(.2f, -.2f, 0), Matrix.Identity);
            leftLegSocket.AttachObject(leftLeg);
            rightLegSocket.AttachObject(rightLeg);
            Sockets.Add(leftLegSocket);
            Sockets.Add(rightLegSocket);

            // Idle1 and Idle2 point at each other, so a standing frog's legs sway slowly.
            Animation_Idle1 = new Animation(1f, null, null);
            Animation_Idle1.KeyFrame2.RotationDegees.X = 10;
            Animation_Idle1.ID = AnimEnum.FrogLegs_Idle1;
            Animation_Idle2 = new Animation(1f, Animation_Idle1, Animation_Idle1);
            Animation_Idle2.KeyFrame1.RotationDegees.X = 10;
            Animation_Idle2.ID = AnimEnum.FrogLegs_Idle2;

            // The legs start on opposite steps; SetWalkSpeed sets the step time.
            Animation_Run1 = new Animation(.25f, null, null);
            Animation_Run1.KeyFrame1.RotationDegees.X = 40;
            Animation_Run1.KeyFrame2.RotationDegees.X = -40;
            Animation_Run1.ID = AnimEnum.FrogLegs_Run1;
            Animation_Run2 = new Animation(.25f, Animation_Run1, Animation_Run1);
            Animation_Run2.KeyFrame1.RotationDegees.X = -40;
            Animation_Run2.KeyFrame2.RotationDegees.X = 40;
            Animation_Run2.ID = AnimEnum.FrogLegs_Run2;

            // A quick kick back, then the legs come slowly back to rest and stop.
            Animation_Jump1 = new Animation(.1f, null, null);
            Animation_Jump1.KeyFrame2.RotationDegees.X = -70;
            Animation_Jump1.ID = AnimEnum.FrogLegs_Jump1;
            Animation_Jump2 = new Animation(.4f, null, Animation_Jump1);
            Animation_Jump2.KeyFrame1.RotationDegees.X = -70;
            Animation_Jump2.ID = AnimEnum.FrogLegs_Jump2;

            // Both legs kick together while swimming.
            Animation_Swim1 = new Animation(.5f, null, null);
            Animation_Swim1.KeyFrame2.RotationDegees.X = -50;
            Animation_Swim1.ID = AnimEnum.FrogLegs_Emote1;
            Animation_Swim2 = new Animation(.5f, Animation_Swim1, Animation_Swim1);
            Animation_Swim2.KeyFrame1.RotationDegees.X = -50;
            Animation_Swim2.ID = AnimEnum.FrogLegs_Emote2;

            color = new Vector3(0, 0, 1);
            UseBasicEffect = true;
        }

        /// <summary>
        /// Starts the state's animation when the state changes; asking for the current state
        /// again leaves its animation running.
        /// </summary>
        public void SetState(ActionState state)
        {
            if (State != state)
            {
                State = state;
                switch (state)
                {
                    case ActionState.None:
                        leftLeg.StartAnimation(Animation_Idle1, true);
                        rightLeg.StartAnimation(Animation_Idle1, true);
                        break;
                    case ActionState.Walking:
                        leftLeg.StartAnimation(Animation_Run2, true);
                        rightLeg.StartAnimation(Animation_Run1, true);
                        break;
                    case ActionState.Jumping:
                        leftLeg.StartAnimation(Animation_Jump1, true);
                        rightLeg.StartAnimation(Animation_Jump1, true);
                        break;
                    case ActionState.Swimming:
                        leftLeg.StartAnimation(Animation_Swim1, true);
                        rightLeg.StartAnimation(Animation_Swim1, true);
                        break;
                }
            }
        }

        /// <summary>
        /// One step takes 1/speed seconds, e.g. 0.25 at a movement speed of 4.
        /// </summary>
        public void SetWalkSpeed(float speed)
        {
            Animation_Run1.AnimationTime = TimeSpan.FromSeconds(1 / speed);
            Animation_Run2.AnimationTime = Animation_Run1.AnimationTime;
        }
    }
}
