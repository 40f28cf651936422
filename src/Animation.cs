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
        FrogArm_Throw2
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
