/*
 * Tests player behaviour on the intro pond. StartBattleOnPad resets to the intro and moves the
 * camera over the pads. It puts player one on the second pad and switches the level straight to
 * InProgress, with no stage screens. Other tests cover joining and readiness, aiming, the throw
 * animation's callbacks, spear kills and scoring, eating a fly, and riding what hatches from an
 * egg. Keys pressed through the fixture drive the player: X throws, Escape sends the tongue, Y
 * fires the ridden weapon.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MasterPiece;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace MasterPiece.Tests
{
    [Collection("Game")]
    public class PlayerTests
    {
        readonly GameFixture game;

        public PlayerTests(GameFixture game)
        {
            this.game = game;
        }

        /// <summary>
        /// A battle over the intro's pond: player one stands on the second pad, near the pond's
        /// middle, seen by the camera that comes to rest over the pads.
        /// </summary>
        Player StartBattleOnPad()
        {
            Level.GoToIntro();
            // From the intro's view the camera moves forward until the pads' pond is in view.
            Level.Camera.cameraTarget.Z = Terrain.length - 40;
            Level.Camera.CameraState = CameraState.MoveToSelect;
            // Waits until the view reaches down to Z 3 or less and the camera has finished
            // turning.
            game.StepUntil(() => Level.MinViewableZ <= 3 && Level.Camera.CameraRotationDegree == 0);

            Player player = new Player(PlayerIndex.One, SlotNumber.Slot1);
            Level.Players.Add(player);
            // Pad index 1 is the second pad.
            Level.LillyPads[1].TakeControl(player);
            // Sets the state directly, skipping drop-off.
            Level.ChangeState(LevelState.InProgress);
            return player;
        }

        [Fact]
        public void JoiningHopsOntoAFreePadAndAFifthJoinIsRefused()
        {
            Level.GoToIntro();
            // The screen is never added to the manager; TryAddPlayer is called on it directly.
            PlayerSelectScreen screen = new PlayerSelectScreen(ScreenManager.ScreenManagerInstance);

            foreach (PlayerIndex index in new[] { PlayerIndex.One, PlayerIndex.Two, PlayerIndex.Three, PlayerIndex.Four })
                Assert.True(screen.TryAddPlayer(index));
            // Distinct over the owned pads shows that the four players took four different pads.
            Assert.Equal(4, Level.Players.Select(p => p.LillyPad).Where(pad => pad.Owner != null).Distinct().Count());
            Assert.All(Level.Players, p => Assert.Equal(ReadyState.MovingToPad, p.ReadyState));

            game.StepUntil(() => Level.Players.All(p => p.ReadyState == ReadyState.NotReady));
            // Once players settle, each pad's body turns red.
            Assert.All(Level.Players, p => Assert.Equal(Color.Red.ToVector3(), p.LillyPad.Body.color));
            Assert.Equal(Level.Colors[1], Level.Players[1].Color);

            // A further join, here reusing player one's index, is refused, and the count stays at
            // four.
            Assert.False(screen.TryAddPlayer(PlayerIndex.One));
            Assert.Equal(4, Level.Players.Count);
        }

        [Fact]
        public void AllReadyNeedsSomeoneJoinedAndEveryoneReady()
        {
            Level.GoToIntro();
            // With nobody joined, all-ready is false.
            Assert.False(Level.CheckAllReady());

            // One ready and one not is still false.
            Level.Players.Add(new Player(PlayerIndex.One, SlotNumber.Slot1) { ReadyState = ReadyState.Ready });
            Level.Players.Add(new Player(PlayerIndex.Two, SlotNumber.Slot2));
            Assert.False(Level.CheckAllReady());

            Level.Players[1].ReadyState = ReadyState.Ready;
            Assert.True(Level.CheckAllReady());
        }

        [Fact]
        public void APlayerAimsAtTheToadAheadOfIt()
        {
            Level.GoToIntro();
            Player player = new Player(PlayerIndex.One, SlotNumber.Slot1) { Position = new Vector3(20, 0, 40) };
            // Vector3.Forward is -Z, so this toad is 6 ahead, within range 10, and its height of 3
            // is returned.
            Level.ToadWarriors.Add(new ToadWarrior(new Vector3(20, 3, 34)));

            Assert.Equal(3, player.GetTargetYPos(Vector3.Forward, 10));
        }

        [Fact]
        public void AThrowCallsBackOnceAStepAndLeavesTheArmsAtRest()
        {
            FrogArms arms = new FrogArms();
            List<AnimEnum> steps = new List<AnimEnum>();
            // Records the ID of each animation step the arms call back with.
            arms.CreatureCallBack = animation => steps.Add(animation.ID);
            arms.SetState(FrogArms.ActionState.ThrowingLeft);
            // Thirty frames of 1/60 s give the throw half a second to finish.
            for (int i = 0; i < 30; i++)
                arms.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1 / 60.0)));

            Assert.Equal(new[] { AnimEnum.FrogArm_Throw1, AnimEnum.FrogArm_Throw2 }, steps);
            Assert.Equal(FrogArms.ActionState.None, arms.State);
        }

        [Fact]
        public void ThrownSpearKillsAToadAndScoresItTimesTheMultiplier()
        {
            Player player = StartBattleOnPad();
            Level.Multiplier = 2;

            // The toad rides a pad straight ahead in the pond, so it neither jumps nor sinks.
            LillyPad toadPad = new LillyPad(player.LillyPad.Position - new Vector3(0, 0, 6));
            Level.LillyPads.Add(toadPad);
            ToadWarrior toad = new ToadWarrior(toadPad.Position);
            toadPad.TakeControl(toad);
            Level.ToadWarriors.Add(toad);

            game.Press(Keys.X);
            game.StepUntil(() => toad.Health <= 0, 120);

            Assert.Equal(1, player.Kills);
            // The score is the toad's ScoreProvided times the multiplier 2, cut to an int.
            Assert.Equal((int)(toad.ScoreProvided * 2f), player.Score);
            // Puts the multiplier back for later tests.
            Level.Multiplier = 1;
        }

        [Fact]
        public void EatingAFlyHealsUpToMaxHealth()
        {
            Player player = StartBattleOnPad();
            // Ten below full, so healing can be checked against the cap.
            player.Health = player.MaxHealth - 10;
            game.Step();

            // The pad is moved so the tongue's tip lies on the fly's circle, where the fly just was;
            // the tongue goes out when the fly comes round to it again.
            Vector3 tipOffset = new Vector3(0, 0.4f, -1.5f);
            // Two units to the side of the tip; the fly then moves round its circle.
            Fly fly = new Fly(player.Position + tipOffset + new Vector3(2, 0, 0));
            Level.Flys.Add(fly);
            game.Step();
            // After one frame, this is a point on the fly's circle.
            Vector3 onCircle = fly.Position;
            player.LillyPad.Position += onCircle - (player.Position + tipOffset);
            // Waits until the fly comes back within 0.5 of that point, where the tongue's tip now
            // lies.
            game.StepUntil(() => Vector3.Distance(fly.Position, onCircle) < 0.5f);

            game.Press(Keys.Escape);

            Assert.True(fly.IsAte);
            // Ten points short, the player ends at exactly MaxHealth, not above it.
            Assert.Equal(player.MaxHealth, player.Health);
        }

        [Fact]
        public void AFrogHatchesAnEggRidesWhatHatchesAndFiresItsWeapon()
        {
            Player player = StartBattleOnPad();
            // Placed at the pad's own position, so one frame is enough for the frog to reach the
            // egg.
            Level.Pickups.Add(new Egg(player.LillyPad.Position));
            game.Step();

            // Hatching frees the pad, and the frog rides either a dragonfly or a tortoise.
            Assert.Null(player.LillyPad);
            Assert.True(player.DragonFly != null || player.Tortoise != null);

            // A new machine gun fires only once 0.15 s have passed.
            game.Step(10);
            game.Press(Keys.Y);
            // A dragonfly fires rockets into MiscObjects; a tortoise's machine gun fills its own
            // bullet list.
            if (player.DragonFly != null)
                Assert.Contains(Level.MiscObjects, o => o is Rocket);
            else
                Assert.NotEmpty(((MachineGun)player.Tortoise.Weapon).Bullets);
        }
    }
}
