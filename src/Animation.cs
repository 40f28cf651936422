using Microsoft.Xna.Framework;

namespace MasterPiece
{
    /// <summary>
    /// AnimationEnumerator
    /// </summary>
    public enum AnimEnum
    {
        None,
        FrogArm_Throw1,
        FrogArm_Throw2,
        FrogLegs_Idle1,
        FrogLegs_Idle2,
        FrogLegs_Run1,
        FrogLegs_Run2,
        FrogLegs_Jump1,
        FrogLegs_Jump2,
        FrogLegs_Emote1,
        FrogLegs_Emote2
    }

    public delegate void AnimationCallback(Animation animation);

    public struct Bullet
    {
        public Vector3 Position;
        public Matrix RotationMatrix;
    }

    /// <summary>
    /// A KeyFrame is any point in time where the position of an object
    /// has significance.
    /// </summary>
    public struct KeyFrame
    {
        public Vector3 Position;
        public Vector3 RotationDegees;
        public float Scale;
    }
}
