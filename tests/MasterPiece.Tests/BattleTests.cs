/*
 * Drives real battles through the shared game and checks what the static Level state does with
 * them. StartBattle empties the screen stack, resets to the intro, adds one player and a single
 * generated territory, then steps frames until players are being dropped in. Tests then step
 * further, or put toads, blasts and health changes straight into Level, and assert on its lists,
 * counters, camera and states. Level and ScreenManager are static and outlive each test, so every
 * test resets them through GoToIntro or StartBattle before building its scene.
 */
using System.Collections.Generic;
using System.Linq;
using MasterPiece;
using Microsoft.Xna.Framework;
using Xunit;

namespace MasterPiece.Tests
{
    /// <summary>
    /// Joining the "Game" collection hands the class the one shared GameFixture, so the game is
    /// started once for the whole run.
    /// </summary>
    [Collection("Game")]
    public class BattleTests
    {
        readonly GameFixture game;

        public BattleTests(GameFixture game)
        {
            this.game = game;
        }

        /// <summary>
        /// One player and one territory of the given theme, started through the stage start
        /// screen; returns once the players are being dropped in.
        /// </summary>
        Player StartBattle(int terrainType)
        {
            // Empties the screen stack so no screen left by an earlier test keeps updating during
            // this battle.
            foreach (GameScreen screen in ScreenManager.ScreenManagerInstance.GetScreens())
                ScreenManager.RemoveScreen(screen);
            Level.GoToIntro();
            Player player = new Player(PlayerIndex.One, SlotNumber.Slot1);
            Level.Players.Add(player);

            Map map = new Map { TerrainType = terrainType };
            map.CircleSets.Add(new CircleSet { Count = 150, MinHeight = -4, MaxHeight = 3, MinRadius = 4, MaxRadius = 10 });
            Level.Maps = new List<Map> { map };
            // Index 0 picks the only map in the list just set.
            Level.CurrentLevel = 0;

            ScreenManager.AddScreen(new StageStartScreen(ScreenManager.ScreenManagerInstance));
            // Returns as soon as drop-off begins, before the player has landed.
            game.StepUntil(() => Level.LevelState == LevelState.PlayerDropOff);
            return player;
        }

        [Fact]
        public void StageStartBuildsTheTerritoryAndDropsThePlayersIn()
        {
            Player player = StartBattle(Terrain.Desert);
            Assert.Equal(Terrain.Desert, Terrain.TerrainType);
            // A battle territory is 320 long, against the intro's 90.
            Assert.Equal(320, Terrain.length);
            Assert.InRange(player.Position.Z, Level.MinViewableZ, Level.MaxViewableZ);

            game.StepUntil(() => Level.LevelState == LevelState.InProgress);
            Assert.Equal(CameraState.Follow, Level.Camera.CameraState);
            // The player has either landed on ground or sunk to the water's height.
            Assert.True(player.OnGround || player.Position.Y <= Terrain.WaterHeight);
        }

        [Fact]
        public void CreaturesAppearAtTheFarEdgeOfTheViewAndLeaveBehindIt()
        {
            StartBattle(Terrain.Forest);
            game.StepUntil(() => Level.ToadWarriors.Count > 0);
            ToadWarrior toad = Level.ToadWarriors[0];
            // Toads enter near the low-Z edge of the visible range and travel toward higher Z.
            Assert.True(toad.Position.Z < Level.MinViewableZ + 3);

            // Crossing the whole view takes longer than the default 600 frames, so this wait
            // allows 1200.
            game.StepUntil(() => !Level.ToadWarriors.Contains(toad), 1200);
            Assert.True(toad.Position.Z > Level.MaxViewableZ);
        }

        [Fact]
        public void AToadPastTheViewEscapesAndResetsTheMultiplier()
        {
            Level.GoToIntro();
            // With the camera state set to None, the camera does not move on its own, so the range
            // that ForceUpdateView computes around the target stays fixed.
            Level.Camera.CameraState = CameraState.None;
            Level.Camera.cameraTarget = new Vector3(20, 0, 30);
            Level.Camera.ForceUpdateView();
            Level.Multiplier = 3;
            int escaped = Level.Escaped;
            // Ten units past MaxViewableZ, so a single frame is enough for the toad to count as
            // escaped.
            ToadWarrior toad = new ToadWarrior(new Vector3(20, 2, Level.MaxViewableZ + 10));
            Level.ToadWarriors.Add(toad);

            game.Step();
            Assert.DoesNotContain(toad, Level.ToadWarriors);
            Assert.Equal(escaped + 1, Level.Escaped);
            Assert.Equal(1, Level.Multiplier);
        }

        [Fact]
        public void ASuicideToadReachingAPlayerBlowsUpAndHurtsIt()
        {
            Player player = StartBattle(Terrain.Swamp);
            game.StepUntil(() => Level.LevelState == LevelState.InProgress);
            ToadWarrior toad;
            // The constructor picks the toad's type itself, so new toads are made until one is a
            // Suicide toad.
            do
                toad = new ToadWarrior(player.Position);
            while (toad.ToadType != ToadType.Suicide);
            Level.ToadWarriors.Add(toad);

            game.Step();
            Assert.True(toad.Health <= 0);
            Assert.True(player.Health < player.MaxHealth);
        }

        [Fact]
        public void BlastsHurtACreatureAtTheCentreMoreThanOneAtTheEdge()
        {
            Level.GoToIntro();
            Vector3 centre = new Vector3(20, 2, 40);
            Player owner = new Player(PlayerIndex.One, SlotNumber.Slot1);
            // The bomb, rocket and torpedo hit callbacks share one signature, so the same checks
            // run against each.
            CreaturHitCallback[] blasts = { new Bomb(centre).HitCallBack,
                new Rocket(owner, centre, Matrix.Identity).HitCallBack, new Torpedo(owner, centre).HitCallBack };
            foreach (CreaturHitCallback blast in blasts)
            {
                ToadWarrior atCentre = new ToadWarrior(centre) { Health = 1000 };
                // Three units from the centre, inside the blast sphere of radius 4; both toads get
                // 1000 health so neither dies and the remaining health can be compared.
                ToadWarrior nearEdge = new ToadWarrior(centre + new Vector3(3, 0, 0)) { Health = 1000 };
                // Refreshes each toad's bounds from the position just given, so the blast sees
                // where it really is.
                atCentre.UpdateBounds();
                nearEdge.UpdateBounds();
                blast(atCentre, new BoundingSphere(centre, 4));
                blast(nearEdge, new BoundingSphere(centre, 4));
                Assert.True(atCentre.Health < nearEdge.Health);
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void TheBattleEndsAtTheFarEndOrWhenEveryFrogIsDead(bool reachEnd)
        {
            Player player = StartBattle(Terrain.Forest);
            game.StepUntil(() => Level.LevelState == LevelState.InProgress);
            // Preset to the opposite of the expected outcome, so the later check proves that
            // ending the battle wrote it.
            Level.PlayerVictory = !reachEnd;
            if (reachEnd)
                Level.Camera.cameraTarget.Z = 20;
            else
                player.Health = 0;

            game.StepUntil(() => Level.LevelState == LevelState.ClearingStage);
            Assert.Equal(reachEnd, Level.PlayerVictory);
            game.StepUntil(() => ScreenManager.ScreenManagerInstance.GetScreens().OfType<WarRoom>().Any(room => room.WarState == WarState.EndTurn));
            // Once the war room reaches EndTurn, the in-game screen has already been taken off the
            // stack.
            Assert.DoesNotContain(Level.InGameScreen, ScreenManager.ScreenManagerInstance.GetScreens());
        }
    }
}
