#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
#endregion
namespace MasterPiece
{
    /// <summary>
    /// Static geometry, angle and random helpers shared by the game objects; all randomness goes
    /// through Level.Random.
    /// </summary>
    class Helper
    {
        /// <summary>
        /// Rotation of -90 degrees about Y, applied by GetRotationInDegreesWR to the second point
        /// before measuring.
        /// </summary>
        public static Matrix Mat90 = Matrix.CreateRotationY(MathHelper.ToRadians(-90));
        //Returns the angle of rotation in radians between the points specified
        public static float GetRotationInRadians(float X1, float Y1, float X2, float Y2)
        {
            float rotationAngle = (float)Math.Atan2(Y2 - Y1, X2 - X1);
            // Atan2 returns (-PI, PI]; adding one full turn maps the result to [0, 2PI). Straight
            // down (0,-1) gives -PI/2, which becomes 3PI/2.
            if (rotationAngle < 0) rotationAngle += (float)(Math.PI * 2);
            return rotationAngle;
        }
        public static float RandomBetween(float min, float max)
        {
            // NextDouble is in [0, 1), so the result is in [min, max). Swapped bounds still work
            // and give (max, min].
            return min + (float)Level.Random.NextDouble() * (max - min);
        }
        //Returns the angle of rotation in degrees between the 2 specified points
        public static float GetRotationInDegrees(float X1, float Y1, float X2, float Y2)
        {
            float rotationAngle = (float)Math.Atan2(Y2 - Y1, X2 - X1);
            if (rotationAngle < 0) rotationAngle += (float)(Math.PI * 2);
            // After the shift above the result is in [0, 360) degrees.
            rotationAngle *= 180.0f / MathHelper.Pi;
            return rotationAngle;
        }
        //Returns the angle of rotation in degrees between the 2 specified points
        public static float GetRotationInDegreesWR(float X1, float Y1, float X2, float Y2)
        {
            // Only the second point is rotated, and about the origin; the first point is used as
            // given. The angle is taken in the XZ plane with Y2 standing for Z.
            Microsoft.Xna.Framework.Vector3 v = Microsoft.Xna.Framework.Vector3.Transform(new Microsoft.Xna.Framework.Vector3(X2, 0f, Y2), Mat90);
            X2 = v.X;
            Y2 = v.Z;
            float rotationAngle = (float)Math.Atan2(Y2 - Y1, X2 - X1);
            if (rotationAngle < 0) rotationAngle += (float)(Math.PI * 2);
            rotationAngle *= 180.0f / MathHelper.Pi;
            return rotationAngle;
        }
        //Returns the distance between 2 points
        public static float DistanceVec3XZ(Vector3 pos1, Vector3 pos2)
        {
            // Height is ignored; this is the distance measured on the ground plane.
            return Vector2.Distance(Vector3to2(pos1), Vector3to2(pos2));
        }
        
        public static Vector3 GetRandomColor(Vector3 color1, Vector3 color2)
        {
            Vector3 color = Vector3.Zero;
            // Each channel draws its own random factor, so the result can be anywhere in the box
            // between the two colours, not only on the line joining them.
            color.X = MathHelper.Lerp(color1.X, color2.X, (float)Level.Random.NextDouble());
            color.Y = MathHelper.Lerp(color1.Y, color2.Y, (float)Level.Random.NextDouble());
            color.Z = MathHelper.Lerp(color1.Z, color2.Z, (float)Level.Random.NextDouble());

            return color;
        }
        //Converts a Vector3 into a Vector2 by dropping the Y coordinate
        public static Vector2 Vector3to2(Vector3 v)
        {
            return new Vector2(v.X, v.Z);
        }
        //Converts a Vector2 into a Vector3 by setting the Y coordinate to 0
        public static Vector3 Vector2to3(Vector2 v)
        {
            return new Vector3(v.X, 0, v.Y);
        }

        public static Animation FlipAnimation(Animation animation)
        {
            Animation flippedAnimation = animation;

            flippedAnimation.KeyFrame1 = animation.KeyFrame2;
            flippedAnimation.KeyFrame2 = animation.KeyFrame1;

            return flippedAnimation;
        }

        /// <summary>
        /// Also sets AnimationTime, so 0.5 gives a half-second animation.
        /// </summary>
        public static Animation FlipAnimation(Animation animation, float animationSeconds)
        {
            Animation flippedAnimation = animation;

            flippedAnimation.KeyFrame1 = animation.KeyFrame2;
            flippedAnimation.KeyFrame2 = animation.KeyFrame1;
            flippedAnimation.AnimationTime = TimeSpan.FromSeconds(animationSeconds);

            return flippedAnimation;
        }
        //Returns true if the two lines cross each other
        public static bool LinesIntersect(Vector2 a1, Vector2 a2, Vector2 b1, Vector2 b2, ref float ta, ref float tb)
        {
            Vector2 vectorA = a2 - a1;
            Vector2 vectorB = b2 - b1;
            Vector2 c = b1 - a1;

            float denominator = -vectorA.X * vectorB.Y + vectorB.X * vectorA.Y;
            ta = (-vectorB.Y * c.X + vectorB.X * c.Y) / denominator;
            tb = -(vectorA.Y * c.X - vectorA.X * c.Y) / denominator;

            // ta and tb are the fractions along each segment, and endpoints count as a hit.
            // Parallel segments give a zero denominator; the infinite or NaN values then fail the
            // range test, so the result is false. Both ref values are written even when false is
            // returned.
            return ta >= 0 && ta <= 1 && tb >= 0 && tb <= 1;
        }
        //Normalize the given vector by first checking if magnitude is sufficiently large
        public static Vector2 SafeNormalize(Vector2 v, float eps)
        {
            float lengthSq = v.LengthSquared();
            // Vectors no longer than eps come back unchanged, zero included, so they are not unit
            // length. With eps 0.01, (3,4) becomes (0.6,0.8) and (0.005,0) is returned as is.
            if (lengthSq > eps * eps) return v * (1.0f / (float)Math.Sqrt(lengthSq));
            else return v;
        }
        public static Vector3 SafeNormalize(Vector3 v, float eps)
        {
            float lengthSq = v.LengthSquared();
            if (lengthSq > eps * eps) return v * (1.0f / (float)Math.Sqrt(lengthSq));
            else return v;
        }
        //Determines whether an object moving from one position to another will hit an object at some time
        //during the move.
        public static bool CheckMovementAgainst(BoundingSphere movingSphere, BoundingSphere otherSphere, Vector3 movement, ref float timestep, ref Vector3 returnNormal)
        {
            // Solves |diff + movement*t| = rA + rB for t, with t measured in whole movements.
            // Example: radius 1 at the origin, radius 1 at (5,0,0), movement (4,0,0) gives a=16,
            // b=-40, c=21, so t1=0.75 and t2=1.75.
            Vector3 diffCenter = movingSphere.Center - otherSphere.Center;
            Vector3 norm = new Vector3(diffCenter.X, diffCenter.Y, diffCenter.Z);
            // The normal points from the other centre to the moving centre at the start of the
            // move, not at the contact point.
            norm.Normalize();

            float a = movement.LengthSquared();
            float b = 2.0f * Vector3.Dot(movement, diffCenter);
            float c_R = movingSphere.Radius + otherSphere.Radius;
            float c = diffCenter.LengthSquared() - c_R * c_R;

            // A negative discriminant means the paths never come within the sum of the radii.
            float inSqrt = b * b - 4 * a * c;
            if (inSqrt < 0) // Doesn't hit
                return false;

            inSqrt = (float)Math.Sqrt(inSqrt);

            float timeStep1 = (-b - inSqrt) / (2.0f * a);
            float timeStep2 = (-b + inSqrt) / (2.0f * a);

            // Both roots are negative, so the touching interval lies entirely before this move.
            if (timeStep2 < 0) // Doesn't hit
            {
                return false;
            }
            else if (timeStep1 < 0)
            {
                //We're already colliding
                timestep = 0;
                returnNormal = norm;
                return true; 
            }
            else if (timeStep1 > timestep) // Doesn't hit in this timescale
                return false;
            else
            {
                timestep = timeStep1;
                returnNormal = norm;
                return true;
            }
        }
        //find a spot where I can move that is free
        public static Vector3 ValidateMovement(BoundingSphere boundingSphere, ref Vector3 movement, float bounce, GameObject self, bool clipToLevel)
        {
            // Zero movement returns the current centre and leaves movement untouched.
            if (movement == new Vector3(0, 0, 0))//don't move if we didn't actually move
                return boundingSphere.Center;

            float endtime = 1;
            //loop three times or until we are out of time
            for (int loop = 0; loop < 3; loop++)
            {
                bool nearestObjectFound = false;
                Vector3 nearestObjectNormal; 
                nearestObjectNormal = new Vector3(0, 0, 0);
                //the time of the nearest collision
                float timeOfCollision = endtime;

                boundingSphere.Center = boundingSphere.Center + movement * timeOfCollision;
                if (nearestObjectFound)
                {
                    //	move forward until they touch

                    endtime -= timeOfCollision;
                    //if 100% of movement is done we can return
                    if (endtime <= 0)
                    {
                        break;
                    }

                    //project remaining EndOffset onto intersection plane
                    if (Vector3.Dot(nearestObjectNormal, movement) < 0)
                    {
                        //modify end offset and continue
                        //	slide our remaining movement along the surface of the object we hit
                        movement = movement - nearestObjectNormal * (Vector3.Dot(nearestObjectNormal, movement) * (1 + bounce));
                    }

                }
                else
                {
                    endtime = 0;
                }

                if (endtime == 0)
                {
                    break;
                }
            }

            //add the final piece of movement that was leftover
            if (endtime > 0)
            {
                boundingSphere.Center = boundingSphere.Center + endtime * movement;
            }
            // BoundingSphere is a struct, so only the returned centre carries the result; the
            // caller's sphere is unchanged.
            return boundingSphere.Center;
        }
        public static float FindAngleBetween(Vector2 v1, Vector2 v2)
        {
            v1 = SafeNormalize(v1, 0.01f);
            v2 = SafeNormalize(v2, 0.01f);
            float dot = Vector2.Dot(v1, v2);
            // Clamp to avoid NaNs
            dot = MathHelper.Clamp(dot, -1.0f, 1.0f);
            // The sign comes from the X difference of the normalized vectors, giving [-180, 180]
            // degrees. (1,0) against (0,1) gives +90; swapped, it gives -90.
            float magnitude = (v1.X - v2.X > 0 ? 1 : -1) * (float)Math.Acos(dot);
            return MathHelper.ToDegrees(magnitude);
        }
        public static float FindAngle(Vector2 v1)
        {
            // Worked results: (0,-1) gives 0, (-1,0) gives 90, (0,1) gives 180 and (1,0) gives
            // 270. Every output is in [0, 360).
            float degreeRotation = MathHelper.ToDegrees((float)Math.Atan2(v1.Y, v1.X));
            if (degreeRotation < 0)
            {
                degreeRotation = Math.Abs(degreeRotation);
            }
            else
            {
                degreeRotation = 360.0f - degreeRotation;
            }

            if (degreeRotation >= 90)
                degreeRotation -= 90;
            else
            {
                degreeRotation = 270.0f + degreeRotation;
            }

            return degreeRotation;
        }
        public static float fAngleBetween(Vector2 vPointA, Vector2 vPointB)
        {
            // This is the angle of A seen from B, shifted back a quarter turn and mapped to [0,
            // 360). A=(0,1), B=(0,0) gives 0; A=(1,0) gives 270.
            float fAngle = (float)Math.Atan2(vPointA.Y - vPointB.Y,
                vPointA.X - vPointB.X) - MathHelper.ToRadians(90);
            fAngle = MathHelper.ToDegrees(fAngle);
            if (fAngle < 0)
                fAngle += 360;
            return fAngle;
        }

        public static float GameTimeToSeconds(GameTime gameTime)
        {
            // Total time since the game started, not the frame delta.
            return (float)gameTime.TotalGameTime.TotalSeconds;
        }
        //Algorithm for finding the intersection of two circles in 2-D
        public static bool CircleCircleIntersection( Vector2 centerA, float radiusA, Vector2 centerB, float radiusB, ref Vector2 fwdDir, ref float fwdCoeff, ref Vector2 rightDir, ref float rightCoeff)
        {
            //find the distance between the objects
            Vector2 diffCenter = centerB - centerA;
            float dist = diffCenter.Length();

            // forward coefficient
            fwdCoeff = 0.5f * (dist - (radiusB * radiusB - radiusA * radiusA) / dist);
            float rightCoeffSq = radiusA * radiusA - fwdCoeff * fwdCoeff;
            // fwdCoeff is written even when false is returned; the other ref values are left
            // untouched in that case.
            if (rightCoeffSq < 0) return false;
            else
            {
                rightCoeff = (float)Math.Sqrt(rightCoeffSq);
                // forward direction
                fwdDir = Helper.SafeNormalize(diffCenter, 0.01f);
                // right direction
                rightDir = new Vector2(-fwdDir.Y, fwdDir.X);
                return true;
            }
        }
        //Forces a radian angle to be in the bounds of -PI and PI (-180 and 180 in degrees)
        public static float WrapAngle(float radians)
        {
            // The loops handle any number of extra turns, so 7 radians becomes about 0.717.
            while (radians < -MathHelper.Pi)
            {
                radians += MathHelper.TwoPi;
            }
            while (radians > MathHelper.Pi)
            {
                radians -= MathHelper.TwoPi;
            }
            return radians;
        }

        public static float TurnToFace(Vector2 position, Vector2 faceThis, float currentAngle, float turnSpeed)
        {
            // consider this diagram:
            //         C
            //        /|
            //      /  |
            //    /    |y
            //  /)μ    |
            // S--------
            //    x
            //
            // where S is the current position, C is the position to face, and μ is
            // the angle (represented in radians) by which we must turn to face it.
            // note that x and y can be negative; in the diagram they are positive.
            // because the arctangent function (Math.Atan2) expects a y-coordinate and
            // then an x-coordinate, we must pass it y = (C - S).y and x = (C - S).x -
            // in that order.
            float x = faceThis.X - position.X;
            float y = faceThis.Y - position.Y;
            float desiredAngle = (float)Math.Atan2(y, x);
            // Wrapping makes the turn go the short way. A current angle of 170° and a target of
            // -170° give +20°, not -340°.
            float difference = WrapAngle(desiredAngle - currentAngle);

            // Limits each call to at most turnSpeed radians of turning.
            difference = MathHelper.Clamp(difference, -turnSpeed, turnSpeed);
            
            return WrapAngle(currentAngle + difference);
        }
    }
}
