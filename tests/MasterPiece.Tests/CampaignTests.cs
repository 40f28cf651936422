/*
 * Exercises the war room campaign map. Open reloads the shipped maps and removes earlier war room
 * and stage start screens. It then marks the listed territories as player-held and the rest as
 * enemy, pushes a WarRoom and steps until its InnerWarRoom is active. Tests press keys through the
 * fixture and read AttackIdx, WarState, map teams and colours. Trial mode is switched off through
 * Guide.IsTrialMode and restored in a finally block. The high-score test saves and reloads scores
 * through Phibian's storage.
 */
using System.Linq;
using MasterPiece;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace MasterPiece.Tests
{
    [Collection("Game")]
    public class CampaignTests
    {
        readonly GameFixture game;

        public CampaignTests(GameFixture game)
        {
            this.game = game;
        }

        /// <summary>
        /// Clears earlier war rooms, takes the shipped territories, sets which ones the players
        /// hold and opens a war room in the given state, stepped until its room is on screen.
        /// </summary>
        WarRoom Open(WarState warState, params int[] held)
        {
            // Fresh maps on every call discard the teams and colours left by earlier tests.
            Level.Maps = Map.LoadMaps();
            foreach (GameScreen screen in ScreenManager.ScreenManagerInstance.GetScreens())
                if (screen is WarRoom || screen is InnerWarRoom || screen is StageStartScreen)
                    ScreenManager.RemoveScreen(screen);
            foreach (Map map in Level.Maps)
                map.Team = held.Contains(map.index) ? MapState.Player : MapState.Enemy;
            WarRoom warRoom = new WarRoom(ScreenManager.ScreenManagerInstance, warState);
            ScreenManager.AddScreen(warRoom);
            // The WarRoom brings up its own InnerWarRoom, so the wait checks that one exists
            // before asking for its state.
            game.StepUntil(() => Room() != null && Room().ScreenState == ScreenState.Active);
            return warRoom;
        }

        static InnerWarRoom Room()
        {
            // The last screen is the topmost one; null when no InnerWarRoom is on the stack.
            return ScreenManager.ScreenManagerInstance.GetScreens().OfType<InnerWarRoom>().LastOrDefault();
        }

        [Fact]
        public void MapsFadeInThenXMovesTheMarkerAndAAttacks()
        {
            WarRoom warRoom = Open(WarState.AssignMaps);
            game.StepUntil(() => warRoom.WarState == WarState.PlayerSelect && Room().ScreenState == ScreenState.Active);
            // Once the fade-in ends, every map sits at alpha 150.
            Assert.All(Level.Maps, map => Assert.Equal(150, map.A));
            // With no territory held, the marker starts on the first one.
            Assert.Equal(0, warRoom.AttackIdx);

            // With territories 1 and 2 held, X moves the marker from 0 past both to 3.
            Level.Maps[1].Team = Level.Maps[2].Team = MapState.Player;
            game.Press(Keys.X);
            Assert.Equal(3, warRoom.AttackIdx);
            // From 5, X wraps round to 0, and stepping back by -1 from 0 wraps to 5, so there are
            // six territories, 0 to 5.
            warRoom.AttackIdx = 5;
            game.Press(Keys.X);
            Assert.Equal(0, warRoom.AttackIdx);
            Assert.Equal(5, warRoom.GetNextAttackIndex(-1));

            // Enter attacks the territory under the marker, so the stage opened is level 0.
            game.Press(Keys.Enter);
            game.StepUntil(() => ScreenManager.ScreenManagerInstance.GetScreens().OfType<StageStartScreen>().Any());
            Assert.Equal(0, Level.CurrentLevel);
            // Removing the stage start screen keeps a battle from beginning.
            ScreenManager.RemoveScreen(ScreenManager.ScreenManagerInstance.GetScreens().OfType<StageStartScreen>().Single());

            foreach (Map map in Level.Maps)
                map.Team = MapState.Player;
            // With every territory held, there is nothing to attack and -1 comes back.
            Assert.Equal(-1, warRoom.GetNextAttackIndex(1));
        }

        [Fact]
        public void VictoryConvertsTheCurrentTerritory()
        {
            // Set before Open, because a war room opened in EndTurn acts on the current level and
            // the battle's result straight away.
            Level.CurrentLevel = 2;
            Level.PlayerVictory = true;
            WarRoom warRoom = Open(WarState.EndTurn);
            // The won territory changes hands as soon as the war room opens; its colour turns blue
            // over the frames that follow.
            Assert.Equal(MapState.Player, Level.Maps[2].Team);

            game.StepUntil(() => warRoom.WarState == WarState.PlayerSelect);
            Assert.Equal(Color.Blue, new Color((int)Level.Maps[2].R, (int)Level.Maps[2].G, (int)Level.Maps[2].B));
            // The marker moves on to 3, the territory after the one just won.
            Assert.Equal(3, warRoom.AttackIdx);
        }

        [Fact]
        public void TrialEndsAtTheThirdTerritoryTheFullGameAtTheLast()
        {
            Level.PlayerVictory = true;
            Level.CurrentLevel = 2;
            // With 0 and 1 held and 2 just won, the trial stops here instead of going back to
            // player select.
            WarRoom warRoom = Open(WarState.EndTurn, 0, 1);
            game.StepUntil(() => Room().MapToConvert == null);
            // Five extra frames show the war room stays in EndTurn by itself, until Enter quits.
            game.Step(5);
            Assert.Equal(WarState.EndTurn, warRoom.WarState);
            game.Press(Keys.Enter);
            game.StepUntil(() => warRoom.WarState == WarState.Quit);

            Guide.IsTrialMode = false;
            try
            {
                // Outside trial mode, the same win goes on to player select.
                warRoom = Open(WarState.EndTurn, 0, 1);
                game.StepUntil(() => warRoom.WarState == WarState.PlayerSelect);

                // Winning the last territory, with all others held, ends the full game the same
                // way.
                Level.CurrentLevel = 5;
                warRoom = Open(WarState.EndTurn, 0, 1, 2, 3, 4);
                game.StepUntil(() => Room().MapToConvert == null);
                game.Step(5);
                Assert.Equal(WarState.EndTurn, warRoom.WarState);
                game.Press(Keys.Enter);
                game.StepUntil(() => warRoom.WarState == WarState.Quit);
            }
            finally
            {
                // Puts trial mode back for the rest of the run.
                Guide.IsTrialMode = true;
            }
        }

        [Fact]
        public void HighScoresSavedAtTurnEndLoadBackSortedAtMost19()
        {
            // Clearing the device makes TryShowStorage choose it again; the same pair further down
            // reloads the saved scores into the emptied list.
            Phibian.StorageDevice = null;
            Phibian.TryShowStorage(PlayerIndex.One);
            Level.HighScores.Clear();
            for (int i = 0; i < 25; i++)
                Level.HighScores.Add(new HighScore("T" + i, (i * 7) % 25 * 10));
            Player player = new Player(PlayerIndex.One, SlotNumber.Slot1) { Score = 125 };
            Level.Players.Add(player);
            Level.PlayerVictory = false;
            try
            {
                // Building the inner room for an EndTurn defeat is enough to save the scores; no
                // frame is stepped.
                new InnerWarRoom(ScreenManager.ScreenManagerInstance,
                    new WarRoom(ScreenManager.ScreenManagerInstance, WarState.EndTurn));
            }
            finally
            {
                Level.Players.Remove(player);
            }

            Level.HighScores.Clear();
            Phibian.StorageDevice = null;
            Phibian.TryShowStorage(PlayerIndex.One);
            // 26 scores are offered and 19 kept: the eighteen from 240 down to 70, plus player
            // one's 125, so 70 is last.
            Assert.Equal(19, Level.HighScores.Count);
            Assert.Contains(Level.HighScores, hs => hs.Initials == "P1" && hs.Score == 125);
            Assert.Equal(70, Level.HighScores[^1].Score);
            Assert.Equal(Level.HighScores.OrderByDescending(hs => hs.Score).Select(hs => hs.Score),
                Level.HighScores.Select(hs => hs.Score));
        }
    }
}
