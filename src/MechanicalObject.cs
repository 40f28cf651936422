/*
 * Represents one model-bearing part in a tree of parts linked by sockets, together with a simple
 * keyframe animator for its local pose. Each Update wraps the local angles and advances the
 * current animation into LocalRotationDegrees, LocalRotationMatrix and LocalPosition. It then
 * derives world position and rotation from the parent and the socket offset, and updates each
 * socketed child so children see their parent's fresh pose. Draw and SetPosition recurse through
 * the sockets the same way, and SetScale can push a scale down the tree. Animations chain through
 * NextAnimation, and AnimCallback is told when an animation ends or the part is stopped instantly.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace MasterPiece
{
    /// <summary>
    /// This is the hub for all floats, rockets, wheels, arms, and legs.
    /// It implements GameObject interface so that you can create separate
    /// components and add them to Sockets. These components are then scaled,
    /// rotated, and moved with your main object.
    /// </summary>
    public class MechanicalObject : GameObject
    {
        public Model  Model;
        public Vector3 LocalPosition;
        public Matrix LocalRotationMatrix;
        public Vector3 LocalRotationDegrees;// Local to parent.
        public float LocalScale;// Multiply by parent scale to get world scale.
        public Vector3 Scale;
        /// <summary>
        /// One BasicEffect shared by every instance and created by the first constructor call.
        /// </summary>
        public static BasicEffect effect;
        
        public GameObject Parent;
        public Vector3 ParentOffset;// Irrelevant if no parent.
        /// <summary>
        /// Applied between the local rotation and the parent rotation, so an attached item can sit
        /// turned relative to its socket.
        /// </summary>
        public Matrix RotationtOffset;// This is used for some offset rotations.

        //ANIMATION VARIABLES
        public TimeSpan ElapsedAnimationTime;
        public Animation CurrentAnimation;// This is read/write so you can change
        // animations on the fly.

        public List<Socket> Sockets = null;
        /// <summary>
        /// Set by PickUp.GetItem; weapons pass it on as the damage dealer.
        /// </summary>
        public Creature Owner = null;
        public bool UseBasicEffect = true;
        public bool blend = false;
        public Vector3 color;
        public Vector3 specular;

        public Vector3 forceVelocity = Vector3.Zero;

        /// <summary>
        /// Called with the finished animation, or with null after an instant stop.
        /// </summary>
        public AnimationCallback AnimCallback = null;

        public MechanicalObject(Model model)
        {
            Model = model;
            RotationMatrix = Matrix.Identity;
            Position = Vector3.Zero;
            Scale = new Vector3(1,1,1);
            LocalRotationMatrix = Matrix.Identity;
            LocalPosition = Vector3.Zero;
            RotationtOffset = Matrix.Identity;
            LocalScale = 1.0f;

            // Phibian.Graphics must have a device before the first part is built.
            if (effect == null)
            {
                effect = new BasicEffect(Phibian.Graphics.GraphicsDevice);
                effect.EnableDefaultLighting();
                effect.LightingEnabled = true;
            }
        }


        public void RemoveObjectFromSocket(MechanicalObject obj)
        {
            // Sockets must be non-null here; every socket holding obj is cleared, and obj keeps
            // its old ParentOffset.
            foreach (Socket socket in Sockets)
            {
                if (socket.Object == obj)
                {
                    socket.Object = null;
                    obj.Parent = null;
                }
            }
        }

        public virtual void LoadContent()
        {
           
        }

        public void SetColor()
        {
        }

        public override void Update(GameTime gameTime)
        {
            // C# % keeps the sign, so -370 becomes -10 and 360 becomes 0; only the degrees are
            // wrapped, and LocalRotationMatrix is rebuilt from them only inside UpdateAnimation.
            if (Math.Abs(LocalRotationDegrees.X) >= 360)
            {
                LocalRotationDegrees.X = LocalRotationDegrees.X % 360;
            }

            if (Math.Abs(LocalRotationDegrees.Y) >= 360)
            {
                LocalRotationDegrees.Y = LocalRotationDegrees.Y %360;
            }

            if (Math.Abs(LocalRotationDegrees.Z) >= 360)
            {
                LocalRotationDegrees.Z = LocalRotationDegrees.Z % 360;
            }

            if (CurrentAnimation != null)
            {
                UpdateAnimation(gameTime, CurrentAnimation);
            }

            // World pose comes from the parent's pose for this frame, which holds because a parent
            // updates its socketed children after settling its own pose; a root keeps the Position
            // set by SetPosition.
            if (Parent != null)
            {
               
                Position = Parent.Position + Vector3.Transform(ParentOffset + LocalPosition, Parent.RotationMatrix);
                // With XNA's row vectors the local rotation applies first, then the socket
                // rotation, then the parent's.
                RotationMatrix = LocalRotationMatrix * RotationtOffset * Parent.RotationMatrix;
            }
            else
            {
                RotationMatrix = LocalRotationMatrix;
            }
           
            if (Sockets != null)
            {
                // Children update after this object's pose is final so that they inherit it.
                foreach (Socket socket in Sockets)
                {
                    if (socket.Object != null)
                        socket.Object.Update(gameTime);
                }
            }

            if (CollisionType != CollisionType.None)
            {
                UpdateBounds();
            }
        }

        /// <summary>
        /// When setting this object's scale, set recurisvely to true if
        /// any child of this object should change scale accordingly
        /// </summary>
        public void SetScale(Vector3 scale,bool recursive)
        {
            // A mirrored axis keeps its mirroring.
            if (Scale.X < 0) Scale.X = -scale.X; else Scale.X = scale.X;
            if (Scale.Y < 0) Scale.Y = -scale.Y; else Scale.Y = scale.Y;
            if (Scale.Z < 0) Scale.Z = -scale.Z; else Scale.Z = scale.Z;
            // Example: a left arm with Scale.X of -1 given (2,2,2) becomes (-2,2,2).
            ScaleMatrix = Matrix.CreateScale(Scale);
            
            if (Sockets != null)
            {
                foreach (Socket socket in Sockets)
                {
                    // Offsets scale from the stored original by the requested scale, not by the
                    // signed Scale, so (0,0,-0.5) with scale (2,2,2) becomes (0,0,-1); reattaching
                    // copies the new offset to the child and returns at once for an empty socket.
                    socket.Offset = socket.OrigOffset * scale;
                    socket.AttachObject(socket.Object);

                    if (recursive && socket.Object != null)
                    {
                        socket.Object.SetScale(scale, recursive);
                    }
                }
            }
        }

        public override void SetPosition(Vector3 newPosition)
        {
            // A socketed part ignores newPosition and places itself from its parent, so the value
            // passed down to children only matters for unparented ones.
            if (Parent != null)
            {
               Position = Parent.Position + Vector3.Transform(ParentOffset + LocalPosition, Parent.RotationMatrix);
            }
            else
            {
                base.SetPosition(newPosition);
            }

            if (Sockets != null)
            {
                foreach (Socket socket in Sockets)
                {
                    if (socket.Object != null)
                        socket.Object.SetPosition(newPosition);
                }
            }
        }


        public override void Draw()
        {
            if (Model != null)
            {
                // The shared-effect path uses both color and specular; the other overload is given
                // only color.
                if (UseBasicEffect)
                {
                    DrawModel(Model, Position, RotationMatrix,
                                ScaleMatrix, effect,color,specular);
                }
                else
                {
                    DrawModel(Model,  Position, RotationMatrix,
                        ScaleMatrix, false, color);
                }
                base.Draw();

            }

            if (Sockets != null)
            {
                foreach (Socket socket in Sockets)
                {
                    if (socket.Object != null)
                        socket.Object.Draw();
                }
            }
        }


        public void StartAnimation(Animation animation,bool blendFromCurrentPosition)
        {
            ElapsedAnimationTime = TimeSpan.Zero;
            // Blending builds a fresh copy that starts from the current local pose and ends at the
            // target's second keyframe, keeping its duration, next link and ID, so the shared
            // animation is left untouched; without blending the shared instance runs directly and
            // the first update snaps to its first keyframe.
            if (blendFromCurrentPosition)
            {
                Animation anim = new Animation((float)animation.AnimationTime.TotalSeconds, animation.NextAnimation, null);
                anim.KeyFrame1.Position = LocalPosition;
                anim.KeyFrame1.RotationDegees = LocalRotationDegrees;
                anim.KeyFrame1.Scale = LocalScale;
                anim.KeyFrame2 = animation.KeyFrame2;
                anim.ID= animation.ID;
                CurrentAnimation = anim;
            }
            else
            {
                CurrentAnimation = animation;
            }
        }

        public void StopAnimation(float animationTimeInSeconds)
        {

            // A zero time, or nothing playing, snaps to the rest pose at once and reports null to
            // AnimCallback.
            if (animationTimeInSeconds == 0 || CurrentAnimation == null)
            {
                CurrentAnimation = null;
                LocalPosition=Vector3.Zero;
                LocalRotationDegrees=Vector3.Zero;
                LocalRotationMatrix = Matrix.Identity;
                LocalScale = 1;
                if (AnimCallback != null)
                    AnimCallback(null);
                
            }
            else
            {
                // Otherwise a one-off animation with no next link eases from the current pose back
                // to rest, and AnimCallback receives it when it ends.
                ElapsedAnimationTime = TimeSpan.Zero;
                Animation anim = new Animation(animationTimeInSeconds, null, null);
                anim.KeyFrame1.Position = LocalPosition;
                anim.KeyFrame1.RotationDegees = LocalRotationDegrees;
                anim.KeyFrame1.Scale = LocalScale;
                anim.KeyFrame2.Position = Vector3.Zero;
                anim.KeyFrame2.RotationDegees = Vector3.Zero;
                anim.KeyFrame2.Scale = 1;
                CurrentAnimation =anim;
            }


        }

        private void UpdateAnimation(GameTime gameTime, Animation animation)
        {
            // The check runs before any time is added, so the frame that finds the animation
            // complete does no interpolation, and the next animation begins from zero elapsed time
            // on the following frame.
            if (ElapsedAnimationTime >= animation.AnimationTime)
            {
                if (AnimCallback != null && animation.NextAnimation != null)
                    AnimCallback(animation);

                // The callback runs once: before the next animation starts, or, when the chain
                // ends, after CurrentAnimation is cleared.
                if (animation.NextAnimation != null)
                {
                    CurrentAnimation = animation.NextAnimation;
                }
                else
                {
                    CurrentAnimation = null;
                    if (AnimCallback != null) AnimCallback(animation);
                   
                }
                ElapsedAnimationTime = TimeSpan.Zero;
               
            }
            else
            {
                ElapsedAnimationTime += gameTime.ElapsedGameTime;
                // amt is not clamped: with 0.03 s frames, a 0.1 s swing from 0 to 180 degrees
                // reaches 0.12 s and sets 216 degrees before the completion frame.
                float amt = (float)(ElapsedAnimationTime.TotalSeconds / animation.AnimationTime.TotalSeconds);

                // Only axes whose keyframes differ are written; the other axes keep their current
                // value.
                if (animation.KeyFrame1.RotationDegees != animation.KeyFrame2.RotationDegees)
                {
                    float change;
                    if (animation.KeyFrame1.RotationDegees.X != animation.KeyFrame2.RotationDegees.X)
                    {
                        change = animation.KeyFrame2.RotationDegees.X - animation.KeyFrame1.RotationDegees.X;
                        LocalRotationDegrees.X = (animation.KeyFrame1.RotationDegees.X + (change * amt));
                    }

                    if (animation.KeyFrame1.RotationDegees.Y != animation.KeyFrame2.RotationDegees.Y)
                    {
                        change = animation.KeyFrame2.RotationDegees.Y - animation.KeyFrame1.RotationDegees.Y;
                        LocalRotationDegrees.Y = (animation.KeyFrame1.RotationDegees.Y + (change * amt));
                    }
                    if (animation.KeyFrame1.RotationDegees.Z != animation.KeyFrame2.RotationDegees.Z)
                    {
                        change = animation.KeyFrame2.RotationDegees.Z - animation.KeyFrame1.RotationDegees.Z;
                        LocalRotationDegrees.Z = (animation.KeyFrame1.RotationDegees.Z + (change * amt));
                    }

                    // Degrees map to yaw on Y, pitch on X and roll on Z.
                    LocalRotationMatrix = Matrix.CreateFromYawPitchRoll(MathHelper.ToRadians(LocalRotationDegrees.Y), MathHelper.ToRadians(LocalRotationDegrees.X), MathHelper.ToRadians(LocalRotationDegrees.Z));
                }

                // Position is lerped only when the keyframes differ, using the same unclamped amt.
                if (animation.KeyFrame1.Position != animation.KeyFrame2.Position)
                {
                    LocalPosition.X = MathHelper.Lerp(animation.KeyFrame1.Position.X, animation.KeyFrame2.Position.X, amt);
                    LocalPosition.Y = MathHelper.Lerp(animation.KeyFrame1.Position.Y, animation.KeyFrame2.Position.Y, amt);
                    LocalPosition.Z = MathHelper.Lerp(animation.KeyFrame1.Position.Z, animation.KeyFrame2.Position.Z, amt);
                }
            }
        }
    }
}
