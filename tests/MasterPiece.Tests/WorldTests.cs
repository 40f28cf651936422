/*
 * Tests world mechanics on the intro level: what resetting to the intro clears, gravity and ground
 * collision, terrain polygon heights and normals, segment intersection, the viewable range, the
 * particle cap and lifetime, and removal of flagged objects.
 */
using System.Collections.Generic;
using System.Linq;
using MasterPiece;
using Microsoft.Xna.Framework;
using Xunit;

namespace MasterPiece.Tests
{
    [Collection("Game")]
    public class WorldTests
    {
        readonly GameFixture game;

        public WorldTests(GameFixture game)
        {
            this.game = game;
            // xUnit builds a fresh instance for each test, so every test starts from the intro.
            Level.GoToIntro();
        }

        [Fact]
        public void GoingToTheIntroLeavesFourFreePlayerPadsAndTurnsTheCameraBack()
        {
            Level.Players.Add(new Player(PlayerIndex.One, SlotNumber.Slot1));
            Level.MiscObjects.Add(new Rock(new Vector3(20, 1, 40)));
            Level.Camera.cameraTarget.Z = 10;

            Level.GoToIntro();
            Assert.Empty(Level.Players);
            Assert.Empty(Level.MiscObjects);
            Assert.Equal(90, Terrain.length);
            // The reset leaves four player pads, none of them owned.
            Assert.Equal(4, Level.LillyPads.Count(pad => pad.State == LillyPadState.PlayerPad && pad.Owner == null));
            Assert.Equal(LevelState.Intro, Level.LevelState);
            // The camera gets back to its Intro state only over later frames.
            game.StepUntil(() => Level.Camera.CameraState == CameraState.Intro);
        }

        [Fact]
        public void ObjectDroppedAboveTheTerrainComesToRestOnIt()
        {
            GameObject dropped = new GameObject();
            // Starts 10 up, with radius 0.5.
            dropped.BoundingSphere = new BoundingSphere(new Vector3(20, 10, 40), 0.5f);
            float ground = 0;
            for (int i = 0; i < 300 && !dropped.OnGround; i++)
            {
                GameTime frame = new GameTime(System.TimeSpan.Zero, System.TimeSpan.FromSeconds(1 / 60.0));
                dropped.UpdateGravity(frame);
                // Each frame moves down by the pull divided by 60, the distance for one 1/60 s
                // frame.
                dropped.MoveBoundingSphereCheckCollision(new Vector3(0, -dropped.CurrentGravityPull / 60, 0), 0, out ground, 0, 0);
            }

            Assert.True(dropped.OnGround);
            // At rest, the centre sits the radius of 0.5 above the ground, checked to three
            // decimals.
            Assert.Equal(Level.Terrain.FindGroundHeight(dropped.BoundingSphere.Center) + 0.5f, dropped.BoundingSphere.Center.Y, 3);
        }

        [Fact]
        public void APolygonRaisedWithoutLevellingKeepsItsShapeAndNormalsReachEveryRow()
        {
            // The intro terrain is 80 wide and 90 long; row 85 lies past its width.
            Terrain terrain = Level.Terrain;
            // Index x + z * width gives the vertices at (10, 85), (10, 86) and (11, 85).
            int[] corners = { 10 + 85 * Terrain.width, 10 + 86 * Terrain.width, 11 + 85 * Terrain.width };
            for (int i = 0; i < 3; i++)
                terrain.vertexArray[corners[i]].Position.Y = i + 1;
            Polygon polygon = new Polygon { x = 10, z = 85, y = 1, triangles = new List<Triangle> { new Triangle { v1 = 0, v2 = 1, v3 = 2 } } };
            // Without levelling, each corner rises by the polygon's y of 1, so heights 1, 2, 3
            // become 2, 3, 4.
            terrain.AdjustPolygonHeight(polygon, false);
            Assert.Equal(new float[] { 2, 3, 4 }, corners.Select(c => terrain.vertexArray[c].Position.Y));

            terrain.SetVertexNormals();
            // Every inner vertex, up to the last rows, must have a normal of unit length that
            // points upward.
            for (int z = 1; z < Terrain.length - 1; z++)
                for (int x = 1; x < Terrain.width - 1; x++)
                {
                    Vector3 normal = terrain.vertexArray[x + z * Terrain.width].Normal;
                    Assert.True(normal.Y > 0 && System.Math.Abs(normal.Length() - 1) < 1e-4f, "normal at " + x + ", " + z);
                }
        }

        [Fact]
        public void CrossingSegmentsMeetHalfwayAlongEach()
        {
            float ta = 0, tb = 0;
            // From (0,0) to (2,0) and from (1,-1) to (1,1), the segments cross at (1,0), halfway
            // along each.
            Assert.True(Helper.LinesIntersect(new Vector2(0, 0), new Vector2(2, 0), new Vector2(1, -1), new Vector2(1, 1), ref ta, ref tb));
            Assert.Equal(0.5f, ta);
            Assert.Equal(0.5f, tb);
        }

        [Fact]
        public void ViewableRangeLiesAroundTheCameraTarget()
        {
            Level.Camera.cameraTarget = new Vector3(20, 0, 10);
            Level.Camera.ForceUpdateView();

            // The target's Z of 10 lies between the two viewable bounds.
            Assert.True(Level.MinViewableZ < 10 && 10 < Level.MaxViewableZ);
        }

        [Fact]
        public void ParticlesAreCappedAndExpire()
        {
            // Of 300 particles added, only 200 are kept.
            for (int i = 0; i < 300; i++)
                Level.ExplosionSystem.AddParticle(new Vector3(20, 1, 40), Vector3.Up);
            Assert.Equal(200, Level.ExplosionSystem.ParticleCount);

            // Within 61 frames, every particle has expired.
            game.Step(61);
            Assert.Equal(0, Level.ExplosionSystem.ParticleCount);
        }

        [Fact]
        public void ObjectsFlaggedDeleteLeaveTheirLists()
        {
            Rock kept = new Rock(new Vector3(20, 1, 40));
            Rock deleted = new Rock(new Vector3(22, 1, 40)) { Delete = true };
            Level.MiscObjects.Add(kept);
            Level.MiscObjects.Add(deleted);

            // One frame is enough to drop a flagged object from its list.
            game.Step();
            Assert.Contains(kept, Level.MiscObjects);
            Assert.DoesNotContain(deleted, Level.MiscObjects);
        }
    }
}
