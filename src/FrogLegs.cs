using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MasterPiece
{
    public class FrogLegs : MechanicalObject
    {
        public enum ActionState
        {
            None,
            Jumping,
            Walking,
            Swimming
        }

        public MechanicalObject leftLeg;
        public MechanicalObject rightLeg;
        public float JumpSpeed = 10f;
        public ActionState State = ActionState.None;

        public FrogLegs()
            : base(null)
        {
        }

        public void SetState(ActionState state)
        {
            State = state;
        }

        public void SetWalkSpeed(float speed)
        {
        }
    }
}
