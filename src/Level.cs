#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace MasterPiece
{
    /// <summary>
    /// The hub of the world: the terrain, the camera, every object and particle system, and the
    /// state of the level and the campaign.
    /// </summary>
    public static class Level
    {
        public static Random Random = new Random();
        public static Terrain Terrain;
        public static Camera Camera;

        public static List<Player> Players = new List<Player>();
        public static List<ToadWarrior> ToadWarriors = new List<ToadWarrior>();
        public static List<DragonFly> DragonFlys = new List<DragonFly>();
        public static List<Tortoise> Tortoises = new List<Tortoise>();
        public static List<Fly> Flys = new List<Fly>();
        public static List<LillyPad> LillyPads = new List<LillyPad>();
        public static List<PickUp> Pickups = new List<PickUp>();
        public static List<GameObject> MiscObjects = new List<GameObject>();

        internal static SmokeSystem SmokeSystem;
        internal static ExplosionSystem ExplosionSystem;
        internal static SmallFlareSystem SmallFlareSystem;
        internal static BloodSystem BloodSystem;
        internal static WaterSystem WaterSystem;
        internal static GrassSystem GrassSystem;

        public static LevelState LevelState = LevelState.Paused;
        public static float PlayerXMargin = 2;
        public static float MinViewableZ;
        public static float MaxViewableZ;

        public static List<Map> Maps = Map.LoadMaps();
        public static int CurrentLevel;
        public static bool PlayerVictory;
        public static List<HighScore> HighScores = new List<HighScore>();
        public static List<Color> Colors = new List<Color> { Color.Blue, Color.Red, Color.Yellow, Color.Purple, Color.Orange, Color.White };
        public static float Multiplier = 1;
        public static int Escaped;
        public static InGameScreen InGameScreen;

        /// <summary>
        /// Builds the terrain and the camera and sets up the intro scene; LevelState stays Paused
        /// until the loading screen moves on.
        /// </summary>
        public static void Initialize()
        {
            Terrain = new Terrain();
            Camera = new Camera();
            CreateIntro();
        }

        /// <summary>
        /// The intro swamp with four free player pads floating in its pond.
        /// </summary>
        static void CreateIntro()
        {
            ClearLevel();
            Terrain.CreateIntroMap();
            for (int i = 0; i < 4; i++)
            {
                LillyPad pad = new LillyPad(new Vector3(Terrain.width / 2 - 4.5f + i * 3, 0, 25));
                pad.State = LillyPadState.PlayerPad;
                LillyPads.Add(pad);
            }
        }

        /// <summary>
        /// Finds the farthest and nearest Z of the ground in view, where each corner edge of the
        /// camera's view frustum (two neighbouring side planes) meets the water plane.
        /// </summary>
        public static void SetMinMaxViewable()
        {
            Plane ground = new Plane(Vector3.Up, -Terrain.WaterHeight);
            MinViewableZ = float.MaxValue;
            MaxViewableZ = float.MinValue;
            for (int i = 0; i < 4; i++)
            {
                Plane a = Camera.viewFrustum[i];
                Plane b = Camera.viewFrustum[(i + 1) % 4];
                Vector3 bc = Vector3.Cross(b.Normal, ground.Normal);
                Vector3 corner = (-a.D * bc - b.D * Vector3.Cross(ground.Normal, a.Normal) - ground.D * Vector3.Cross(a.Normal, b.Normal))
                    / Vector3.Dot(a.Normal, bc);
                MinViewableZ = Math.Min(MinViewableZ, corner.Z);
                MaxViewableZ = Math.Max(MaxViewableZ, corner.Z);
            }
        }

        public static void ChangeState(LevelState levelState)
        {
            LevelState = levelState;
        }

        public static void PauseGame(PlayerIndex playerIndex)
        {
        }

        /// <summary>
        /// Starts a new campaign for the joined players: their scores, the multiplier and the
        /// escapes start over, the level is cleared, and the high-score table keeps the last
        /// campaign's entries as they are.
        /// </summary>
        public static void ResetGame()
        {
            foreach (Player player in Players)
            {
                player.Score = 0;
                player.DisplayScore = 0;
            }
            foreach (HighScore highScore in HighScores)
                highScore.player = null;
            Multiplier = 1;
            Escaped = 0;
            ClearLevel();
        }

        public static void LoadGame()
        {
        }

        /// <summary>
        /// Clears the level's objects and particles.
        /// </summary>
        public static void ClearLevel()
        {
            foreach (LillyPad pad in LillyPads)
                pad.GoFree();
            foreach (DragonFly dragonFly in DragonFlys)
                dragonFly.GoFree();
            foreach (Tortoise tortoise in Tortoises)
                tortoise.GoFree();

            ToadWarriors.Clear();
            DragonFlys.Clear();
            Tortoises.Clear();
            Flys.Clear();
            LillyPads.Clear();
            Pickups.Clear();
            MiscObjects.Clear();

            SmokeSystem = new SmokeSystem();
            ExplosionSystem = new ExplosionSystem();
            SmallFlareSystem = new SmallFlareSystem();
            BloodSystem = new BloodSystem();
            WaterSystem = new WaterSystem();
            GrassSystem = new GrassSystem();
        }

        /// <summary>
        /// Leaves the battle or the campaign: the players and the level's objects are cleared and
        /// the camera goes back to the intro scene.
        /// </summary>
        public static void GoToIntro()
        {
            Players.Clear();
            CreateIntro();
            Camera.CameraState = CameraState.BackToIntro;
            ChangeState(LevelState.Intro);
        }

        public static bool CheckAllReady()
        {
            return false;
        }

        /// <summary>
        /// Moves the camera, every object and every particle, unless the game is paused.
        /// </summary>
        public static void Update(GameTime gameTime)
        {
            if (LevelState == LevelState.Paused)
                return;

            Camera.Update(gameTime);

            UpdateObjects(Players, gameTime);
            UpdateObjects(ToadWarriors, gameTime);
            UpdateObjects(DragonFlys, gameTime);
            UpdateObjects(Tortoises, gameTime);
            UpdateObjects(Flys, gameTime);
            UpdateObjects(LillyPads, gameTime);
            UpdateObjects(Pickups, gameTime);
            UpdateObjects(MiscObjects, gameTime);

            SmokeSystem.Update(gameTime);
            ExplosionSystem.Update(gameTime);
            SmallFlareSystem.Update(gameTime);
            BloodSystem.Update(gameTime);
            WaterSystem.Update(gameTime);
            GrassSystem.Update(gameTime);
        }

        /// <summary>
        /// Updates a list by index, since updates may add to it, then drops what set Delete.
        /// </summary>
        static void UpdateObjects<T>(List<T> objects, GameTime gameTime) where T : GameObject
        {
            for (int i = 0; i < objects.Count; i++)
            {
                objects[i].Update(gameTime);
            }
            objects.RemoveAll(gameObject => gameObject.Delete);
        }

        static void DrawObjects<T>(List<T> objects) where T : GameObject
        {
            foreach (T gameObject in objects)
            {
                gameObject.Draw();
            }
        }

        /// <summary>
        /// Draws the objects, then the terrain with its water over anything beneath it, then the
        /// particles.
        /// </summary>
        public static void Draw(GameTime gameTime)
        {
            GraphicsDevice device = Phibian.Graphics.GraphicsDevice;
            device.BlendState = BlendState.Opaque;
            device.DepthStencilState = DepthStencilState.Default;
            device.RasterizerState = RasterizerState.CullCounterClockwise;
            for (int i = 0; i < 5; i++)
            {
                device.SamplerStates[i] = SamplerState.LinearWrap;
            }

            DrawObjects(Players);
            DrawObjects(ToadWarriors);
            DrawObjects(DragonFlys);
            DrawObjects(Tortoises);
            DrawObjects(Flys);
            DrawObjects(LillyPads);
            DrawObjects(Pickups);
            DrawObjects(MiscObjects);

            Terrain.Draw(gameTime);

            SmokeSystem.Draw();
            ExplosionSystem.Draw();
            SmallFlareSystem.Draw();
            BloodSystem.Draw();
            WaterSystem.Draw();
            GrassSystem.Draw();
        }
    }
}
