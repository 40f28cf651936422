/*
 * Builds a frog's pair of arms as a model-less MechanicalObject whose two sockets hold a left and
 * a right arm mesh, with the left one mirrored on X. The arms get sockets of their own for a
 * spear, a tomahawk and an offhand item. SetState turns requests such as walking, throwing or
 * jumping into arm or whole-object animations, drawn from keyframe animations built once per
 * instance, several of them chained into loops or two-step sequences. The arms report finished
 * animations through ArmAnimationCallback, which returns State to None once both arms are idle and
 * passes each finished animation on to CreatureCallBack.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace MasterPiece
{
    public class FrogArms : MechanicalObject
    {
        public enum ActionState
        {
            None,
            Jumping,
            Walking,
            ThrowingLeft,
            ThrowingRight,
            Tread
        };

        /// <summary>
        /// Loaded once when the type is first used, so the content manager must be ready before any
        /// FrogArms is created.
        /// </summary>
        static Model Model_FrogArm = Phibian.Content.Load<Model>("Models/FrogArm");


        Animation Animation_Hop;
        Animation Animation_ReturnHop;


        Animation Animation_Step1;
        Animation Animation_Step2;



        public Animation Animation_Throw1;
        public Animation Animation_Throw2;

        public Animation Animation_Tread1;
        public Animation Animation_Tread2;

        public MechanicalObject leftArm;
        public MechanicalObject rightArm;

        public Socket Socket_Spear;
        public Socket Socket_Offhand;
        public Socket Socket_Tomahawk;
       
        public ActionState State { get; set; }

        /// <summary>
        /// Receives every non-null animation the arms finish; a blended copy carries its source's
        /// ID, so the two throw steps can be told apart.
        /// </summary>
        public AnimationCallback CreatureCallBack = null;

        public FrogArms()
            : base(null)
        {
            leftArm = new MechanicalObject(Model_FrogArm);
            // Scale starts at (1,1,1), so this sets Scale.X to -1 and mirrors the shared arm mesh;
            // later SetScale calls keep that sign.
            leftArm.SetScale(new Vector3(-1, 1, 1), false);
            rightArm = new MechanicalObject(Model_FrogArm);

            Sockets = new List<Socket>();
            // The arm sockets sit 0.17 to either side of this object's origin and are filled
            // before the arms get sockets of their own.
            Socket leftArmSocket = new Socket(this, new Vector3(-.17f, 0, 0), Matrix.Identity);
            Socket rightArmSocket = new Socket(this, new Vector3(.17f, 0, 0), Matrix.Identity);

            leftArmSocket.AttachObject(leftArm);
            rightArmSocket.AttachObject(rightArm);

            Sockets.Add(leftArmSocket);
            Sockets.Add(rightArmSocket);

            leftArm.Sockets = new List<Socket>();
            // SetScale ran before these sockets existed, so their offsets are never rescaled; the
            // negative X is written out by hand for the mirrored left arm.
            Socket_Spear = new Socket(leftArm, new Vector3(-.3f, -.5f, 0), Matrix.Identity);
            leftArm.Sockets.Add(Socket_Spear);
            // The tomahawk socket also turns its item 90 degrees about X.
            Socket_Tomahawk = new Socket(leftArm, new Vector3(-.27f, -.57f, -.5f),Matrix.CreateRotationX(MathHelper.ToRadians(90)));
            leftArm.Sockets.Add(Socket_Tomahawk);

            rightArm.Sockets = new List<Socket>();
            Socket_Offhand = new Socket(rightArm, new Vector3(.3f, -.7f, 0), Matrix.Identity);
            rightArm.Sockets.Add(Socket_Offhand);
           

            // Passing an animation as the third argument makes it point to the new one, so Hop
            // (0.15 s, 0 to 45 degrees) flows into ReturnHop (0.25 s, back to 0), which ends the
            // chain.
            Animation_Hop = new Animation(.15f, null, null);
            Animation_Hop.KeyFrame1.RotationDegees.X = 0;
            Animation_Hop.KeyFrame2.RotationDegees.X = 45;
           
            Animation_ReturnHop = new Animation(.25f, null, Animation_Hop);
            Animation_ReturnHop.KeyFrame1.RotationDegees.X = 45;
            Animation_ReturnHop.KeyFrame2.RotationDegees.X = 0;
            

            Animation_Step1 = new Animation(.25f, null, null);
            Animation_Step1.KeyFrame1.RotationDegees.X = 40;
            Animation_Step1.KeyFrame2.RotationDegees.X = -40;

            // Step2 names Step1 as both next and previous, so the two 0.25 s swings form an
            // endless loop of 40 to -40 to 40 degrees; Tread1 and Tread2 below loop the same way
            // over 0.5 s each.
            Animation_Step2 = new Animation(.25f, Animation_Step1, Animation_Step1);
            Animation_Step2.KeyFrame1.RotationDegees.X = -40;
            Animation_Step2.KeyFrame2.RotationDegees.X = 40;

            Animation_Throw1 = new Animation(.1f, null, null);
            Animation_Throw1.KeyFrame1.RotationDegees.X = 0;
            Animation_Throw1.KeyFrame2.RotationDegees.X = 180;
            // Throw1 swings 0 to 180 degrees in 0.1 s and then Throw2 brings the arm back; the IDs
            // let CreatureCallBack tell the wind-up from the return.
            Animation_Throw1.ID = AnimEnum.FrogArm_Throw1;

            Animation_Throw2 = new Animation(.1f, null, Animation_Throw1);
            Animation_Throw2.KeyFrame1.RotationDegees.X = 180;
            Animation_Throw2.KeyFrame2.RotationDegees.X = 0;
            Animation_Throw2.ID = AnimEnum.FrogArm_Throw2;

            Animation_Tread1 = new Animation(.5f, null, null);
            Animation_Tread1.KeyFrame1.RotationDegees.X = 0;
            Animation_Tread1.KeyFrame2.RotationDegees.X = 180;
            Animation_Tread1.ID = AnimEnum.None;

            Animation_Tread2 = new Animation(.5f, Animation_Tread1, Animation_Tread1);
            Animation_Tread2.KeyFrame1.RotationDegees.X = 180;
            Animation_Tread2.KeyFrame2.RotationDegees.X = 0;
            Animation_Tread2.ID =  AnimEnum.None;

            color = new Vector3(0, 0, 1);
            UseBasicEffect = true;

            leftArm.AnimCallback = ArmAnimationCallback;
            rightArm.AnimCallback = ArmAnimationCallback;
        }

        public void ArmAnimationCallback(Animation animation)
        {
            // One arm finishing does not reset State while the other is still animating; for a
            // one-armed throw the other arm was stopped at once, so the end of Throw2 returns
            // State to None.
            if (leftArm.CurrentAnimation == null &&
                rightArm.CurrentAnimation == null)
            {
                State = ActionState.None;
            }
            // StopAnimation(0) passes null, which is not forwarded.
            if (CreatureCallBack != null && animation != null)
                CreatureCallBack(animation);
        }

        public void Reset()
        {
            State = ActionState.None;
            // Each zero-time stop snaps the arm to its rest pose and fires ArmAnimationCallback
            // with null.
            leftArm.StopAnimation(0);
            rightArm.StopAnimation(0);

        }

        public void SetState(ActionState newState)
        {

            // Requesting the current state does nothing, so a throw cannot restart until State has
            // left that throw state.
            if (State != newState)
            {
                switch (newState)
                {
                    case ActionState.Walking:
                        if (State == ActionState.None)
                        {
                            // Opposite phases make the arms swing against each other; without
                            // blending each arm snaps to its first keyframe.
                            leftArm.StartAnimation(Animation_Step2, false);
                            rightArm.StartAnimation(Animation_Step1, false);
                            State = ActionState.Walking;
                        }
                        break;
                    case ActionState.None:
                        // Only Walking is wound down here: the arms blend back to rest over 0.15
                        // s, and the callbacks at the end leave State at None.
                        if (State == ActionState.Walking)
                        {
                            leftArm.StopAnimation(0.15f);
                            rightArm.StopAnimation(0.15f);
                            State = ActionState.None;
                        }
                        break;
                    case ActionState.ThrowingLeft:
                        
                        // Blending starts the swing from the arm's current pose; the copy keeps
                        // Throw1's next link and ID.
                        leftArm.StartAnimation(Animation_Throw1, true);
                        rightArm.StopAnimation(0);
                        State = ActionState.ThrowingLeft;
                        break;
                    case ActionState.ThrowingRight:
                        rightArm.StartAnimation(Animation_Throw1, true);
                        leftArm.StopAnimation(0);
                        State = ActionState.ThrowingRight;
                        break;
                    case ActionState.Jumping:
                        if (State == ActionState.Walking ||
                            State == ActionState.None)
                        {
                            // The hop rotates this whole object, not the arms, and this object has
                            // no AnimCallback, so the end of the hop does not change State.
                            StartAnimation(Animation_Hop, true);
                            State = ActionState.Jumping;
                        }
                        break;
                    // Tread is accepted but starts nothing and leaves State as it was.
                    case ActionState.Tread:
                        break;


                }
            }
        }

      

        public override void Update(GameTime gameTime)
        {
            // The base Update advances this object's own animation, then updates the arms, which
            // in turn update their attached items.
            base.Update(gameTime);
        }
    }
}
