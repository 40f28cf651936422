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

        public static void Initialize()
        {
        }

        public static void SetMinMaxViewable()
        {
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
        }

        /// <summary>
        /// Leaves the battle or the campaign: the players and the level's objects are cleared and
        /// the camera goes back to the intro scene.
        /// </summary>
        public static void GoToIntro()
        {
        }

        public static bool CheckAllReady()
        {
            return false;
        }

        public static void Update(GameTime gameTime)
        {
        }

        public static void Draw(GameTime gameTime)
        {
        }
    }
}
