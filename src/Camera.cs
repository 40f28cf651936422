/*
 * Keeps the view and projection matrices for the 3D scene and rebuilds the view every frame
 * according to the current CameraState. The projection is built once in the constructor with a
 * 45-degree field of view and clip distances of 1 to 80. In each state, Update moves cameraTarget,
 * places cameraPosition from targetOffset (rotated by CameraRotationDegree in some states) and
 * builds the view with CreateLookAt. It then calls GetScreenCorners, which turns that view into
 * four side planes and asks Level to recompute its viewable range. ForceUpdateView follows the
 * same order without moving the target, and RotateCamera only updates CameraRotationMatrix.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace MasterPiece
{
    /// <summary>
    /// Families of Camera State that describe how the camera will produce the view matrix
    /// </summary>
    /// <summary>
    /// Camera class that produces the view of the 3D world.
    /// </summary>
    public class Camera
    {

        #region Fields
        /// <summary>
        /// Chooses the branch taken in Update; Update itself changes it from BackToIntro to Intro
        /// once the target reaches its end point.
        /// </summary>
        CameraState cameraState;
        Matrix viewMatrix;
        Matrix projectionMatrix;
        float aspectRatio;

        const float nearClip = 1.0f;
        const float farClip = 80.0f;
        const float viewAngle = 45;
        /// <summary>
        /// Used in MoveToSelect as a speed: the target retreats along -Z by 10 units per second.
        /// </summary>
        const float visibleBuffer = 10.0f;

        /// <summary>
        /// Shared by RotateCamera and by the Intro and MoveToSelect branches of Update, which all
        /// wrap or unwind it within the 0 to 360 range.
        /// </summary>
        public float CameraRotationDegree = 0; // around the Y axis
        public float TransitionSpeed;

        public Matrix CameraRotationMatrix = Matrix.Identity;

        public Vector3 introPosition = new Vector3(0, 50, 80);
        public Vector3 gameSettingPosition = new Vector3(0, 50, 80);
        /// <summary>
        /// Y is the camera height and Z the distance behind the target; the position formulas never
        /// use X except through the rotated copy, and that copy starts from (0, 0, Z).
        /// </summary>
        public Vector3 targetOffset;
        public Vector3 cameraPosition;
        public Vector3 cameraTarget;

        /// <summary>
        /// Holds the four side planes (top, right, bottom, left) built by GetScreenCorners; there
        /// is no near or far plane.
        /// </summary>
        public Plane[] viewFrustum = new Plane[4];
        #endregion

        #region Properties

        /// <summary>
        /// The current state of the camera
        /// </summary>
        public CameraState CameraState
        {
            get { return cameraState; }
            set { cameraState = value; }
        }

        public Matrix ViewMatrix
        {
            get { return viewMatrix; }
            set { viewMatrix = value; }
        }

        public Matrix ProjectionMatrix
        {
            get { return projectionMatrix; }
            set { projectionMatrix = value; }
        }

        public float AspectRatio
        {
            get { return aspectRatio; }
            set { aspectRatio = value; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor for the camera
        /// </summary>
        public Camera()
        {
            ViewMatrix = Matrix.Identity;
            ProjectionMatrix = Matrix.Identity;
            
            // The aspect ratio is read once here, so the projection below does not follow later
            // changes unless ProjectionMatrix is set again.
            AspectRatio = Phibian.AspectRatio;
            
            CameraState = CameraState.Intro;

            ProjectionMatrix = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(viewAngle), AspectRatio, nearClip, farClip);
            targetOffset = new Vector3(0, 16, 18);
        }

        #endregion

        #region Methods
        #region Rotation

        /// <summary>
        /// Rotate the camera based on the direction use for the scaling ratio
        /// </summary>
        /// <param name="direction"></param>
        /// <param name="gameTime"></param>
        public void RotateCamera(float direction, GameTime gameTime)
        {
            // A negative direction adds to the angle and a positive one subtracts, at 50 degrees
            // per second; at 60 fps that is about 0.83 degrees a frame, so 359.5 becomes 360.33
            // and wraps to 0.33. A zero direction snaps the angle back to 0 rather than holding
            // it.
            if (direction < 0.0f)
            {
                // Rotate counter clockwise
                CameraRotationDegree += 50.0f * (float)gameTime.ElapsedGameTime.TotalSeconds;
                if (CameraRotationDegree > 360.0f)
                {
                    CameraRotationDegree -= 360.0f;
                }
            }
            else if (direction > 0.0f)
            {
                // Rotate clockwise
                CameraRotationDegree -= 50.0f * (float)gameTime.ElapsedGameTime.TotalSeconds;
                if (CameraRotationDegree < 0.0f)
                {
                    CameraRotationDegree += 360.0f;
                }
            }
            else
            {
                CameraRotationDegree = 0;
            }

            // Rebuilt on every call, including the zero case, so the matrix always matches the
            // angle.
            CameraRotationMatrix =
                Matrix.CreateRotationY(MathHelper.ToRadians(CameraRotationDegree));

        }

        #endregion

        #region View Frustrum

        /// <summary>
        /// Gets the view corners of the camera and creates a boundry based on it
        /// </summary>
        public void GetScreenCorners()
        {
            // With an identity world matrix, the unprojected points come out in world space.
            Matrix worldMatrix = Matrix.Identity;
            Viewport viewport = Phibian.Graphics.GraphicsDevice.Viewport;

            // Screen depth 0 maps to the near clip plane, so this point is the centre of the near
            // plane, just in front of the camera, whatever its name says; it is the shared apex of
            // the four planes.
            Vector3 FarPoint = viewport.Unproject(
                        new Vector3(viewport.Width * 0.5f, viewport.Height * 0.5f, 0),
                        ProjectionMatrix, ViewMatrix, worldMatrix);

            // Depth 1 maps to the far clip plane, so this and the next three points are the far
            // corners of the visible volume.
            Vector3 UpLeft = viewport.Unproject(
                        new Vector3(0, 0, 1),
                        ProjectionMatrix, ViewMatrix, worldMatrix);

            Vector3 UpRight = viewport.Unproject(
                        new Vector3(viewport.Width, 0, 1),
                        ProjectionMatrix, ViewMatrix, worldMatrix);

            Vector3 DownLeft = viewport.Unproject(
                        new Vector3(0, viewport.Height, 1),
                        ProjectionMatrix, ViewMatrix, worldMatrix);

            Vector3 DownRight = viewport.Unproject(
                        new Vector3(viewport.Width, viewport.Height, 1),
                        ProjectionMatrix, ViewMatrix, worldMatrix);

            Ray RayUpLeft = new Ray(FarPoint, UpLeft);
            Ray RayUpRight = new Ray(FarPoint, UpRight);
            Ray RayDownLeft = new Ray(FarPoint, DownLeft);
            Ray RayDownRight = new Ray(FarPoint, DownRight);

            // Each plane passes through the apex and two adjacent far corners, taken in the same
            // rotational order around the view so that the normals of all four point the same way
            // relative to the volume; swapping two points flips a plane's normal.
            viewFrustum[0] = new Plane(FarPoint, UpRight, UpLeft);
            viewFrustum[1] = new Plane(FarPoint, DownRight, UpRight);
            viewFrustum[2] = new Plane(FarPoint, DownLeft, DownRight);
            viewFrustum[3] = new Plane(FarPoint, UpLeft, DownLeft);

            // Set up Terrain viewable distance
            Level.SetMinMaxViewable();
        }

        /// <summary>
        /// Places the camera behind the current target with no rotation and refreshes the planes,
        /// for callers that need the view updated outside Update. Unlike the Intro branch, the
        /// target's Y is added here: target (10, 0, 50) gives position (10, 16, 68).
        /// </summary>
        public void ForceUpdateView()
        {
            cameraPosition = new Vector3(cameraTarget.X, cameraTarget.Y + targetOffset.Y, cameraTarget.Z + targetOffset.Z);

            // Set up the View Matrix
            ViewMatrix = Matrix.CreateLookAt(
                    cameraPosition,
                    cameraTarget,
                    Vector3.Up);

            GetScreenCorners();

        }
        #endregion
        /// <summary>
        /// Updates camera's view
        /// </summary>
        public void Update(GameTime gameTime)
        {
            // A state with no case leaves the view matrix unchanged, but the planes are still
            // rebuilt below.
            switch (CameraState)
            {
                case CameraState.Intro:

                    // The camera orbits at 3 degrees per second, one full circle in 120 seconds;
                    // the modulo keeps the angle in 0 to 360.
                    CameraRotationDegree += 3 * (float)gameTime.ElapsedGameTime.TotalSeconds;
                    CameraRotationDegree %= 360;

                    // Only the Z distance is rotated about Y: with an offset of 18, (0, 0, 18) at
                    // θ degrees becomes (18 sin θ, 0, 18 cos θ), so 90 degrees puts the camera 18
                    // units to the side of the target.
                    Vector3 transformedTargetOffset = Vector3.Transform(
                                                    new Vector3(0, 0, targetOffset.Z),
                                                    Matrix.CreateRotationY(MathHelper.ToRadians(CameraRotationDegree)));

                    cameraTarget = new Vector3(Terrain.MapWidth / 2, 0, Terrain.length - 40);
                    // In this branch targetOffset.Y is an absolute height, since the target itself
                    // sits at Y = 0.
                    cameraPosition = new Vector3(cameraTarget.X + transformedTargetOffset.X, targetOffset.Y, cameraTarget.Z + transformedTargetOffset.Z);

                    // Set up the View Matrix
                    ViewMatrix = Matrix.CreateLookAt(
                            cameraPosition,
                            cameraTarget,
                            Vector3.Up);
                    break;
                case CameraState.BackToIntro:
                    cameraTarget.X = Terrain.MapWidth / 2;
                    cameraTarget.Y = Terrain.WaterHeight;
                    // The target slides along +Z at 20 units per second until it reaches length -
                    // 40, the fixed Intro target. It is clamped there and the state switches to
                    // Intro, which resumes from the current CameraRotationDegree.
                    cameraTarget.Z += 20 * (float)gameTime.ElapsedGameTime.TotalSeconds;
                    
                    if (cameraTarget.Z > Terrain.length - 40)
                    {
                        cameraTarget.Z = Terrain.length - 40;
                        CameraState = CameraState.Intro;
                    }

                    cameraPosition = new Vector3(cameraTarget.X, targetOffset.Y, cameraTarget.Z + targetOffset.Z);

                    // Set up the View Matrix
                    ViewMatrix = Matrix.CreateLookAt(
                            cameraPosition,
                            cameraTarget,
                            Vector3.Up);
                    break;
                // The rotation unwinds toward 0 at 90 degrees per second by the shorter way: below
                // 180 it decreases, otherwise it increases toward 360. For example, 350 reaches
                // 360 after about seven frames at 60 fps and snaps to 0.
                case CameraState.MoveToSelect:
                    Vector3 transformedTO = targetOffset;

                    if (CameraRotationDegree != 0.0f)
                    {
                        int direction = 1;
                        if (CameraRotationDegree < 180.0f)
                        {
                            direction = -1;
                        }

                        CameraRotationDegree += 90.0f * (float)direction * (float)gameTime.ElapsedGameTime.TotalSeconds;

                        if ((CameraRotationDegree >= 360.0f && direction > 0) ||
                            (CameraRotationDegree <= 0.0f && direction < 0))
                        {
                            // On the frame the angle snaps to 0, transformedTO keeps the unrotated
                            // targetOffset.
                            CameraRotationDegree = 0;
                        }
                        else
                        {
                            transformedTO = Vector3.Transform(
                                        new Vector3(0, 0, targetOffset.Z),
                                         Matrix.CreateRotationY(MathHelper.ToRadians(CameraRotationDegree)));
                        }
                    }

                    cameraTarget.X = Terrain.MapWidth / 2;
                    cameraTarget.Y = Terrain.WaterHeight;
                    // The target keeps retreating along -Z only while Level.MinViewableZ is above
                    // 3.
                    if (Level.MinViewableZ > 3.0f)
                    {
                        cameraTarget.Z -= visibleBuffer * (float)gameTime.ElapsedGameTime.TotalSeconds;
                    }
                    cameraPosition = new Vector3(cameraTarget.X + transformedTO.X, targetOffset.Y, cameraTarget.Z + transformedTO.Z);

                    // Set up the View Matrix
                    ViewMatrix = Matrix.CreateLookAt(
                                cameraPosition,
                                cameraTarget,
                                Vector3.Up);
                    break;
                // In Follow the target creeps along -Z at 3 units per second at Y = 0, with the
                // camera at the fixed offset behind it.
                case CameraState.Follow:
                    cameraTarget.X = Terrain.MapWidth / 2;
                    cameraTarget.Z -= 3.0f * (float)gameTime.ElapsedGameTime.TotalSeconds;
                    cameraTarget.Y = 0;

                    cameraPosition = new Vector3(cameraTarget.X, cameraTarget.Y + targetOffset.Y, cameraTarget.Z + targetOffset.Z);

                    // Set up the View Matrix
                    ViewMatrix = Matrix.CreateLookAt(
                            cameraPosition,
                            cameraTarget,
                            Vector3.Up);
                    break;
            }

            // Runs after every branch so the planes always come from the view matrix just built.
            GetScreenCorners();
        }
        #endregion
    }
}
