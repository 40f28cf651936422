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
        /// The level is set out from its start down to this Z.
        /// </summary>
        static float populatedZ;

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
            // Player select brings the camera round to the pads; going back returns it to the
            // intro's orbit.
            if (levelState == LevelState.PlayerSelect)
                Camera.CameraState = CameraState.MoveToSelect;
            else if (levelState == LevelState.Intro && Camera.CameraState == CameraState.MoveToSelect)
                Camera.CameraState = CameraState.BackToIntro;
        }

        public static void PauseGame(PlayerIndex playerIndex)
        {
            // Only a battle in progress pauses, so the pause menu's Resume goes back to it. The
            // in-game screen stays beneath the menu.
            if (LevelState != LevelState.InProgress)
                return;
            ChangeState(LevelState.Paused);
            ScreenManager.AddScreen(new MainMenuScreen(ScreenManager.ScreenManagerInstance, MainMenuState.PauseMenu));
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

        /// <summary>
        /// Builds the current territory and puts the players above its start, under a still
        /// camera, with the scenery already in view set out.
        /// </summary>
        public static void LoadGame()
        {
            ClearLevel();
            Terrain.CreateMap(Maps[CurrentLevel]);

            Camera.CameraState = CameraState.None;
            Camera.cameraTarget = new Vector3(Terrain.MapWidth / 2, 0, Terrain.MapLength - 15);
            Camera.ForceUpdateView();

            for (int i = 0; i < Players.Count; i++)
            {
                Players[i].Position = new Vector3(Terrain.MapWidth / 2 + (i - (Players.Count - 1) / 2f) * 3, 10, Camera.cameraTarget.Z + 3);
                Players[i].UpdateBounds();
                // A frog that died in the last battle comes back for this one.
                Players[i].Health = Players[i].MaxHealth;
                Players[i].HumaniodBody.SetState(HumaniodBody.ActionState.None);
            }

            populatedZ = MaxViewableZ;
            PopulateView(false);
        }

        /// <summary>
        /// Sets out every row of the level from populatedZ to the far edge of the view.
        /// </summary>
        static void PopulateView(bool creatures)
        {
            for (; populatedZ > MinViewableZ; populatedZ--)
            {
                PopulateRow(populatedZ, creatures);
            }
        }

        static Vector3 RandomSpot(float z)
        {
            Vector3 spot = new Vector3(Helper.RandomBetween(PlayerXMargin, Terrain.MapWidth - PlayerXMargin), 0, z);
            spot.Y = Terrain.FindGroundHeight(spot);
            return spot;
        }

        /// <summary>
        /// Sets out one row of the level at random: trees, rocks and grass tufts on land and, when
        /// creatures is set, flies over land, fish in the water, eggs and toad warriors.
        /// </summary>
        static void PopulateRow(float z, bool creatures)
        {
            Vector3 spot = RandomSpot(z);
            if (spot.Y > Terrain.WaterHeight && Random.NextDouble() < 0.3)
                MiscObjects.Add(new Tree(spot));

            spot = RandomSpot(z);
            if (spot.Y > Terrain.WaterHeight && Random.NextDouble() < 0.15)
                MiscObjects.Add(new Rock(spot));

            spot = RandomSpot(z);
            if (spot.Y > Terrain.WaterHeight && Terrain.TerrainType != Terrain.Desert && Random.NextDouble() < 0.5)
                GrassSystem.AddParticle(spot + new Vector3(0, 1, 0), Vector3.Zero);

            if (!creatures)
                return;

            spot = RandomSpot(z);
            if (Random.NextDouble() < 0.1)
            {
                spot.Y = spot.Y > Terrain.WaterHeight ? spot.Y + 1.5f : Terrain.WaterHeight - 0.3f;
                Flys.Add(new Fly(spot));
            }

            if (Random.NextDouble() < 0.03)
                PickUp.TryDropItem(PickUpType.Egg, RandomSpot(z), 1);

            if (Random.NextDouble() < 0.25)
                AddToadWarrior(RandomSpot(z));
        }

        /// <summary>
        /// A toad warrior of a random kind, riding now and then: a lily pad with a torpedo tube on
        /// the water, or a dragonfly with a rocket launcher or a tortoise with a machine gun.
        /// Suicide toads carry a time bomb.
        /// </summary>
        static void AddToadWarrior(Vector3 spot)
        {
            ToadWarrior toad = new ToadWarrior(spot + Vector3.Up);
            ToadWarriors.Add(toad);
            if (toad.ToadType == ToadType.Suicide)
                toad.HumaniodBody.AttachTimeBomb();

            double ride = Random.NextDouble();
            if (spot.Y < Terrain.WaterHeight && ride < 0.5)
            {
                LillyPad pad = new LillyPad(spot);
                LillyPads.Add(pad);
                PickUp.AttachNewWeapon(pad, PickUpType.Torpedo);
                pad.TakeControl(toad);
            }
            else if (ride < 0.15)
            {
                DragonFly dragonFly = new DragonFly(spot, 1);
                DragonFlys.Add(dragonFly);
                PickUp.AttachNewWeapon(dragonFly, PickUpType.RocketLauncher);
                dragonFly.TakeControl(toad);
            }
            else if (ride < 0.3)
            {
                Tortoise tortoise = new Tortoise(spot, 1);
                Tortoises.Add(tortoise);
                PickUp.AttachNewWeapon(tortoise, PickUpType.MachineGun);
                tortoise.TakeControl(toad);
            }
            toad.SetAttackRange();
        }

        /// <summary>
        /// Sets out what comes into view, sets off the time bomb of a suicide toad that reaches a
        /// player, and ends the level when every player is dead or the view reaches the far end.
        /// </summary>
        static void UpdateBattle()
        {
            PopulateView(true);

            foreach (ToadWarrior toad in ToadWarriors)
            {
                if (toad.ToadType != ToadType.Suicide || toad.Health <= 0)
                    continue;
                foreach (Player player in Players)
                {
                    if (player.Health > 0 && toad.BoundingSphere.Intersects(player.BoundingSphere))
                    {
                        toad.ExplodeTimeBomb(toad);
                        toad.Health = 0;
                        toad.Die();
                        break;
                    }
                }
            }

            if (Players.TrueForAll(player => player.Health <= 0))
                EndLevel(false);
            else if (MinViewableZ <= 0)
                EndLevel(true);
        }

        /// <summary>
        /// Stops the level and the camera and leaves the in-game screen for the war room.
        /// </summary>
        static void EndLevel(bool victory)
        {
            PlayerVictory = victory;
            ChangeState(LevelState.ClearingStage);
            Camera.CameraState = CameraState.None;
            InGameScreen.TransitionOff(new WarRoom(ScreenManager.ScreenManagerInstance, WarState.EndTurn));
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

        /// <summary>
        /// True once at least one player has joined and every player is Ready.
        /// </summary>
        public static bool CheckAllReady()
        {
            if (Players.Count == 0)
                return false;
            foreach (Player player in Players)
            {
                if (player.ReadyState != ReadyState.Ready)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Moves the camera, every object and every particle, unless the game is paused. Once the
        /// living players have landed the battle starts and the camera follows.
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

            if (LevelState == LevelState.InProgress)
            {
                UpdateBattle();
            }
            else if (LevelState == LevelState.PlayerDropOff &&
                Players.TrueForAll(player => player.Health <= 0 || player.OnGround || player.Position.Y <= Terrain.WaterHeight))
            {
                ChangeState(LevelState.InProgress);
                Camera.CameraState = CameraState.Follow;
            }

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
