using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

namespace MasterPiece
{
    #region AnimationEnum

    public enum AnimEnum
    {
        None,
        FrogLegs_Idle1,
        FrogLegs_Idle2,
        FrogLegs_Run1,
        FrogLegs_Run2,
        FrogLegs_Jump1,
        FrogLegs_Jump2,
        FrogLegs_Emote1,
        FrogLegs_Emote2,
    }

    #endregion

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
        public Animation(float seconds, Animation next, Animation prev)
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
