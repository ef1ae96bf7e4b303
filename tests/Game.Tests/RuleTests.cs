/*
 * Tests the round rules by building ships, shots, walls and pickups in the shared Globals lists
 * and stepping them by hand with made-up frame times. Each test runs inside Harness.Run. Players
 * join through Join, and the order they join in decides the slot index that Score uses. Stick
 * input goes into the gamepad state array that InputState reads, so Ship.Update and GetInput see
 * it on their next call. Private fields such as offsets, scale and weapon type are read by name
 * through Harness.Field, so renaming those fields breaks these tests.
 */
using System;
using System.Linq;
using GameStateManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Paint_Wars;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The rules a round rests on: score, shots, ships, pickups, levels and the sticks.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// One shared colour for every ship and shot, so that colour never decides a result.
        /// </summary>
        static Vector3 red = new Vector3(1, 0, 0);

        /// <summary>
        /// The player goes to the end of Globals.playerList, so the first player to join is slot 0
        /// in Score, the second is slot 1, and so on.
        /// </summary>
        static Player Join(PlayerIndex index)
        {
            Player player = new Player();
            player.InitLocal(index, "Player " + index, InputMode.Normal);
            Globals.playerList.Add(player);
            return player;
        }

        /// <summary>
        /// Every call also joins a new player for the index. A test that calls both Join and ShipAt
        /// for the same index gets two players.
        /// </summary>
        static Ship ShipAt(PlayerIndex index, float x, float z)
        {
            Ship ship = new Ship(Join(index), red, new Vector3(x, 0, z));
            Globals.shipList.Add(ship);
            return ship;
        }

        /// <summary>
        /// Frame i of 16 ms, from one second of game time on.
        /// </summary>
        static GameTime At(int frame)
        {
            // Both times are in milliseconds. For example, frame 30 gives a total of 1000 + 16 ×
            // 30 = 1480 ms with 16 ms elapsed. Starting at one second keeps frame 0 away from a
            // total time of zero.
            return new GameTime(TimeSpan.FromMilliseconds(1000 + 16 * frame), TimeSpan.FromMilliseconds(16));
        }

        /// <summary>
        /// Builds input that always wants to fire toward (x, y), so a Bullet gets a direction
        /// without any stick state.
        /// </summary>
        static NeutralInput Aim(float x, float y)
        {
            NeutralInput input = new NeutralInput();
            input.FireDirection = new Vector2(x, y);
            input.WantsToFire = true;
            return input;
        }

        static void Sticks(InputState input, PlayerIndex index, Vector2 left, Vector2 right)
        {
            // Writes straight into the array that GetCurrentGamePadStates returns, so the next
            // read of that InputState sees these sticks with no buttons pressed and no triggers
            // pulled.
            input.GetCurrentGamePadStates()[(int)index] = new GamePadState(left, right, 0, 0, new Buttons[0]);
        }

        /// <summary>
        /// Updates a shot until it is marked for death, when the gameplay screen would drop it.
        /// </summary>
        static void Run(Bullet bullet, int from, int to)
        {
            // Stops at the first frame that marks the shot. No more updates run on a dead shot,
            // which could otherwise score again.
            for (int i = from; i < to && !bullet.MarkedForDeath; i++)
                bullet.Update(At(i));
        }

        [Fact]
        public void ScoreLeaderIsStrictlyAheadAndLeaderKillIsWorthMore()
        {
            Harness.Run(() =>
            {
                Join(PlayerIndex.One);
                Join(PlayerIndex.Two);
                Globals.score = new Score();
                // A new Score has no leader, even with every total at zero.
                Assert.False(Globals.score.IsLeader(0));

                Globals.score.AddScore(0, 10);
                Globals.score.Addup();
                Assert.True(Globals.score.IsLeader(0));
                Assert.False(Globals.score.IsLeader(1));
                // Killing the leader (slot 0) scores 150, while killing someone who is not the
                // leader scores 100.
                Assert.Equal(150, Globals.score.Kill(1, 0));
                Assert.Equal(100, Globals.score.Kill(0, 1));

                // GoNextRound clears the round score but keeps the totals. Slot 1 then draws level
                // at 10 each, and a tie leaves nobody as leader.
                Globals.score.GoNextRound();
                Globals.score.AddScore(1, 10);
                Globals.score.Addup();
                Assert.False(Globals.score.IsLeader(0));
                Assert.False(Globals.score.IsLeader(1));
            });
        }

        [Fact]
        public void ScoreRankingPlacesTiesApartAndEmptySlotsLast()
        {
            Harness.Run(() =>
            {
                Join(PlayerIndex.One);
                Join(PlayerIndex.Two);
                Join(PlayerIndex.Three);
                Globals.score = new Score();
                Globals.score.AddScore(0, 30);
                Globals.score.AddScore(1, 50);
                Globals.score.AddScore(2, 30);
                Globals.score.Addup();
                // The scores 30, 50 and 30 give places 0 for slot 1, and places 1 and 2 in either
                // order for the tied slots 0 and 2.
                Globals.score.CalculateRanking();

                Assert.Equal(0, Globals.score.GetRanking(1));
                Assert.Equal(new int[] { 1, 2 }, new int[] { Globals.score.GetRanking(0), Globals.score.GetRanking(2) }.OrderBy(place => place));
                // Slot 3 has no player, so it is ranked after all three players.
                Assert.Equal(3, Globals.score.GetRanking(3));
            });
        }

        [Fact]
        public void ScoreAddupKeepsTheRoundThatGoNextRoundClears()
        {
            Harness.Run(() =>
            {
                Join(PlayerIndex.One);
                Join(PlayerIndex.Two);
                Globals.score = new Score();
                Globals.score.Hit(0);
                Globals.score.Kill(0, 1);
                // Addup must run before GoNextRound, or the 110 from one hit plus one kill would
                // be lost when the round is cleared.
                Globals.score.Addup();
                Globals.score.GoNextRound();

                Assert.Equal(110, Globals.score.GetOverall(0));
                Assert.Equal(0, Globals.score.GetOverall(1));
                // Only two players joined, so slot 2 reports -1 instead of a total.
                Assert.Equal(-1, Globals.score.GetOverall(2));
                Assert.Equal(0, Globals.score.GetScore(0));
                Assert.Equal(0, Globals.score.GetHits(0));
                Assert.Empty(Globals.score.GetKills(0));
                // GoNextRound also moves the global round counter on to 2.
                Assert.Equal(2, Globals.round);
            });
        }

        [Fact]
        public void WallKillsAShotAndStopsAHitOnAShipBehindIt()
        {
            Harness.Run(() =>
            {
                // The target is 49.8 units to the right. Twenty frames (320 ms) is enough for a
                // standard shot to reach it.
                Ship shooter = ShipAt(PlayerIndex.One, 3.2f, 0);
                ShipAt(PlayerIndex.Two, 53, 0);
                Globals.score = new Score();

                Bullet open = new Bullet(shooter, red, shooter.Position, Aim(1, 0), Globals.WeaponType.STANDARD);
                Run(open, 0, 20);
                Assert.Equal(1, Globals.score.GetHits(0));
                Assert.True(open.MarkedForDeath);

                // The same shot with a wall at x 50, just short of the ship.
                Globals.wallList.Add(new Wall(new Vector3(50, 0, -20), false, 40));
                Bullet blocked = new Bullet(shooter, red, shooter.Position, Aim(1, 0), Globals.WeaponType.STANDARD);
                Run(blocked, 0, 20);
                // The hit count stays at 1: the blocked shot died on the wall without scoring.
                Assert.Equal(1, Globals.score.GetHits(0));
                Assert.True(blocked.MarkedForDeath);

                // A shot fired up misses a ship just below the shooter.
                ShipAt(PlayerIndex.Three, 3.2f, 30);
                // Aim (0, 1) goes toward negative z. The ship at z 30 is on the other side, so the
                // count does not change.
                Bullet away = new Bullet(shooter, red, shooter.Position, Aim(0, 1), Globals.WeaponType.STANDARD);
                Run(away, 0, 20);
                Assert.Equal(1, Globals.score.GetHits(0));
            });
        }

        [Fact]
        public void RicochetShotBouncesOnceThenDies()
        {
            Harness.Run(() =>
            {
                Ship shooter = ShipAt(PlayerIndex.One, 0, 0);
                // Walls stand at x 50 and x -100. A shot fired right bounces off the first wall
                // and travels back left past the shooter to the target at x -40.
                Ship target = ShipAt(PlayerIndex.Two, -40, 0);
                Globals.score = new Score();
                Globals.wallList.Add(new Wall(new Vector3(50, 0, -20), false, 40));
                Globals.wallList.Add(new Wall(new Vector3(-100, 0, -20), false, 40));

                // Fired away from the target, it comes back off the wall and hits it.
                Bullet bounced = new Bullet(shooter, red, shooter.Position, Aim(1, 0), Globals.WeaponType.RICOCHET);
                Run(bounced, 0, 40);
                Assert.Equal(1, Globals.score.GetHits(0));
                Assert.True(bounced.MarkedForDeath);

                // With the target gone, nothing stops the second ricochet shot early. It is still
                // alive after 30 frames (480 ms) and dies by frame 60 (960 ms), once it has
                // bounced and reached the second wall.
                Globals.shipList.Remove(target);
                Bullet spent = new Bullet(shooter, red, shooter.Position, Aim(1, 0), Globals.WeaponType.RICOCHET);
                Run(spent, 0, 30);
                Assert.False(spent.MarkedForDeath);
                Run(spent, 30, 60);
                Assert.True(spent.MarkedForDeath);
            });
        }

        [Fact]
        public void BombLandsAfterHalfASecondAndHurtsEachNearEnemyOnce()
        {
            Harness.Run(() =>
            {
                Ship shooter = ShipAt(PlayerIndex.One, 0, 0);
                // The near ship at x 165 is close enough to the landing point to be hit, while the
                // ship at x 200 is not.
                Ship near = ShipAt(PlayerIndex.Two, 165, 0);
                ShipAt(PlayerIndex.Three, 200, 0);
                Globals.score = new Score();

                Bullet bomb = new Bullet(shooter, red, shooter.Position, Aim(1, 0), Globals.WeaponType.BOMB);
                Run(bomb, 0, 28);
                // No hit in the first 28 frames, which ends at 448 ms. The hit comes by frame 36
                // (576 ms), around the half-second mark.
                Assert.Equal(0, Globals.score.GetHits(0));

                // One bomb hit scores 15, unlike the 100 and 150 for kills seen in the score
                // tests.
                Run(bomb, 28, 36);
                Assert.Equal(1, Globals.score.GetHits(0));
                Assert.Equal(15, Globals.score.GetScore(0));

                // 85 energy left: five more hits of 15 would not empty it, six would.
                Run(bomb, 36, 120);
                Assert.Equal(15, Globals.score.GetScore(0));
                Assert.False(bomb.MarkedForDeath);
                Run(bomb, 120, 130);
                Assert.True(bomb.MarkedForDeath);
                // Energy goes from 85 to 10, which is not empty, so this returns false. The next
                // 10 empties it, and ReduceEnergy then returns true.
                Assert.False(near.ReduceEnergy(75));
                Assert.True(near.ReduceEnergy(10));
            });
        }

        [Fact]
        public void ShipTopSpeedFollowsTheStick()
        {
            Harness.Run(() =>
            {
                Ship half = ShipAt(PlayerIndex.One, 0, 0);
                Ship full = ShipAt(PlayerIndex.Two, 0, 100);
                Sticks(Game1.inputState, PlayerIndex.One, new Vector2(0.5f, 0), Vector2.Zero);
                Sticks(Game1.inputState, PlayerIndex.Two, new Vector2(1, 0), Vector2.Zero);

                // Thirty frames (480 ms) of holding the stick lets both ships reach top speed. The
                // next single frame is then measured on its own.
                for (int i = 0; i < 30; i++)
                {
                    half.Update(At(i));
                    full.Update(At(i));
                }
                float halfX = half.Position.X, fullX = full.Position.X;
                half.Update(At(30));
                full.Update(At(30));

                // 0.5 boosted by 1.15 gives 86.25 units a second; a full stick gives 150.
                Assert.Equal(86.25f * 0.016f, half.Position.X - halfX, 3);
                Assert.Equal(150f * 0.016f, full.Position.X - fullX, 3);
                // The stick has no y part, so the ship never leaves z 100.
                Assert.Equal(100, full.Position.Z);

                // Let go, the craft loses 16 units a second each frame, then stands still.
                Sticks(Game1.inputState, PlayerIndex.Two, Vector2.Zero, Vector2.Zero);
                fullX = full.Position.X;
                full.Update(At(31));
                // After one frame without the stick, speed drops from 150 to 134. At 16 a frame it
                // reaches zero within ten frames, well before frame 50.
                Assert.Equal(134f * 0.016f, full.Position.X - fullX, 3);
                for (int i = 32; i < 50; i++)
                    full.Update(At(i));
                fullX = full.Position.X;
                full.Update(At(50));
                Assert.Equal(fullX, full.Position.X);
            });
        }

        [Fact]
        public void WallsPushAShipOutAlongTheNormalOrFromAnEnd()
        {
            Harness.Run(() =>
            {
                Globals.wallList.Add(new Wall(new Vector3(-50, 0, 0), true, 100));
                Ship above = ShipAt(PlayerIndex.One, 0, -5);
                Ship below = ShipAt(PlayerIndex.Two, 10, 5);
                Ship atEnd = ShipAt(PlayerIndex.Three, -55, 3);
                // Dividing by 0.6 turns the collision sphere radius into the distance walls push a
                // ship out to.
                float radius = above.CollisionSphere.Radius / 0.6f;

                above.Update(At(0));
                below.Update(At(0));
                atEnd.Update(At(0));

                // The ship on the -z side is pushed to one unit beyond the radius on that side.
                // The ship at z 5 goes the same distance out on the +z side.
                Assert.Equal(-radius - 1, above.Position.Z, 3);
                Assert.Equal(radius + 1, below.Position.Z, 3);
                // The ship at x -55 is past the wall's end at x -50, so it is pushed straight away
                // from that end point, to exactly the radius.
                Assert.Equal(radius, Vector3.Distance(atEnd.Position, new Vector3(-50, 0, 0)), 3);

                // A second into a round, walls are still 100 units out on their own side.
                Wall top = new Wall(new Vector3(-50, 0, -150), true, 100);
                Wall left = new Wall(new Vector3(-250, 0, -50), false, 100);
                // Update takes one second here. Each wall's offset points away from the middle of
                // the arena: +z for the wall at z 0, -z for the one at z -150, and -x for the one
                // at x -250.
                Globals.wallList[0].Update(1);
                top.Update(1);
                left.Update(1);
                Assert.Equal(100, Harness.Field<Vector3>(Globals.wallList[0], "offset").Z, 3);
                Assert.Equal(-100, Harness.Field<Vector3>(top, "offset").Z, 3);
                Assert.Equal(-100, Harness.Field<Vector3>(left, "offset").X, 3);
            });
        }

        [Fact]
        public void FastWeaponFiresAtSixTenthsOfTheInterval()
        {
            Harness.Run(() =>
            {
                Ship standard = ShipAt(PlayerIndex.One, 0, 0);
                Ship fast = ShipAt(PlayerIndex.Two, 0, 100);
                fast.SetWeapon(Globals.WeaponType.FAST);
                Sticks(Game1.inputState, PlayerIndex.One, Vector2.Zero, new Vector2(1, 0));
                Sticks(Game1.inputState, PlayerIndex.Two, Vector2.Zero, new Vector2(1, 0));

                int standardShots = 0, fastShots = 0;
                // Shots only land on 16 ms frames. 208 ms is 13 frames, so the standard ship fires
                // at frames 0, 13, 26, 39 and 52. 128 ms is 8 frames, so the fast ship fires at
                // frames 0, 8 and so on up to 56.
                for (int i = 0; i < 60; i++)
                {
                    // Both ships add to the same Globals.bulletList, so each ship's shots are
                    // counted from the change in its length around that ship's own Update.
                    int before = Globals.bulletList.Count;
                    standard.Update(At(i));
                    standardShots += Globals.bulletList.Count - before;
                    before = Globals.bulletList.Count;
                    fast.Update(At(i));
                    fastShots += Globals.bulletList.Count - before;
                }

                // In 960 ms: every 208 ms against every 128 ms, the first at once.
                Assert.Equal(5, standardShots);
                Assert.Equal(8, fastShots);
            });
        }

        [Fact]
        public void DyingShipShrinksAwayAndLeavesTheArena()
        {
            Harness.Run(() =>
            {
                Ship ship = ShipAt(PlayerIndex.One, 20, 0);
                // Energy starts at 100 here: 90 leaves the ship alive, and the next 10 kills it.
                Assert.False(ship.ReduceEnergy(90));
                Assert.True(ship.ReduceEnergy(10));
                // IsAlive is false as soon as energy runs out, but IsDead only turns true once the
                // shrink animation has ended.
                Assert.False(ship.IsAlive());

                for (int i = 0; i < 100; i++)
                    ship.Update(At(i));
                // After 100 frames (1.6 s) the ship is still shrinking, in place.
                Assert.False(ship.IsDead());
                Assert.Equal(20, ship.Position.X);

                for (int i = 100; i < 115; i++)
                    ship.Update(At(i));
                Assert.True(ship.IsDead());
                // Somewhere by frame 115 (1.84 s) the ship is dead and moved far out of the arena
                // to x -10000.
                Assert.Equal(-10000, ship.Position.X);
            });
        }

        [Fact]
        public void PickupAppearsAfterFiveSecondsAndGoesToALiveShipNearIt()
        {
            Harness.Run(() =>
            {
                Ship live = ShipAt(PlayerIndex.One, 10, 0);
                Ship dying = ShipAt(PlayerIndex.Two, 110, 0);
                // The ship on the right is dying and 10 units from its pickup. The live ship is 10
                // units from the other pickup, so distance cannot be what separates the two
                // outcomes.
                dying.ReduceEnergy(100);
                Extra forLive = new Extra(new Vector3(0, 0, 0));
                Extra forDying = new Extra(new Vector3(100, 0, 0));

                // 330 frames is 5.28 s: past the five-second wait, but still in the middle of
                // scaling in.
                for (int i = 0; i < 330; i++)
                {
                    forLive.Update(At(i));
                    forDying.Update(At(i));
                }
                // Five seconds waiting, then scaling in: not yet taken.
                Assert.InRange(Harness.Field<float>(forLive, "scale"), 0.5f, 2f);
                Assert.False(forLive.ToBeRemoved);

                for (int i = 330; i < 380; i++)
                {
                    forLive.Update(At(i));
                    forDying.Update(At(i));
                }
                // By 380 frames (6.08 s) the live ship has taken its pickup and now carries the
                // ricochet weapon.
                Assert.True(forLive.ToBeRemoved);
                Assert.Equal(Globals.WeaponType.RICOCHET, Harness.Field<Globals.WeaponType>(live, "weapon"));
                Assert.False(forDying.ToBeRemoved);
            });
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void TrialModeOffersOnlyTheRicochetPickup(bool trial)
        {
            Harness.Run(() =>
            {
                Guide.IsTrialMode = trial;
                // Makes thirty new pickups and collects the distinct weapon types they roll.
                Globals.WeaponType[] types = Enumerable.Range(0, 30)
                    .Select(i => Harness.Field<Globals.WeaponType>(new Extra(Vector3.Zero), "type")).Distinct().ToArray();

                if (trial)
                    Assert.Equal(new Globals.WeaponType[] { Globals.WeaponType.RICOCHET }, types);
                else
                    Assert.Equal(3, types.Length);
            });
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void LevelsRunOneToFiveAndWrapButTrialStaysOnTwo(bool trial)
        {
            Harness.Run(() =>
            {
                Guide.IsTrialMode = trial;
                Join(PlayerIndex.One);
                Join(PlayerIndex.Two);
                // Each Reset loads the next level and refills the wall and pickup lists. The count
                // lists are read right after each Reset.
                GamePlayHost host = new GamePlayHost();

                int[] walls = new int[6];
                int[] pickups = new int[6];
                for (int i = 0; i < 6; i++)
                {
                    host.Reset();
                    walls[i] = Globals.wallList.Count;
                    pickups[i] = Globals.extraList.Count;
                }

                if (trial)
                {
                    Assert.All(walls, count => Assert.Equal(6, count));
                    Assert.All(pickups, count => Assert.Equal(2, count));
                }
                else
                {
                    // The sixth Reset brings back level one's counts of 4 walls and 1 pickup, so
                    // the levels wrap after five.
                    Assert.Equal(new int[] { 4, 6, 7, 7, 12, 4 }, walls);
                    Assert.Equal(new int[] { 1, 2, 2, 2, 1, 1 }, pickups);
                }
                // Whatever the level, the first two ships start at the same mirrored corners.
                Assert.Equal(new Vector3(-250, 0, -110), Globals.shipList[0].Position);
                Assert.Equal(new Vector3(250, 0, -110), Globals.shipList[1].Position);
            });
        }

        [Fact]
        public void InputDeadZoneBoostAndFireThreshold()
        {
            Harness.Run(() =>
            {
                InputState input = new InputState();
                Player player = Join(PlayerIndex.One);

                // The left stick's small y part of 0.05 falls in the dead zone and is dropped. Its
                // x of 0.5 is boosted by 1.15 to 0.575. A right stick of (0.15, 0.1) is too small
                // to fire.
                Sticks(input, PlayerIndex.One, new Vector2(0.5f, 0.05f), new Vector2(0.15f, 0.1f));
                NeutralInput result = input.GetInput(player, Vector3.Zero);
                Assert.Equal(new Vector2(0.575f, 0), result.MovementDirection);
                Assert.False(result.WantsToFire);

                // The diagonal (0.8, 0.8) would boost past length 1, so it is cut back to length 1
                // with its direction kept. A right stick of (0.2, 0.1) is enough to fire and
                // becomes the aim as it is.
                Sticks(input, PlayerIndex.One, new Vector2(0.8f, 0.8f), new Vector2(0.2f, 0.1f));
                result = input.GetInput(player, Vector3.Zero);
                Assert.Equal(1, result.MovementDirection.Length(), 3);
                Assert.Equal(result.MovementDirection.X, result.MovementDirection.Y, 3);
                Assert.True(result.WantsToFire);
                Assert.Equal(new Vector2(0.2f, 0.1f), result.FireDirection);
            });
        }

        [Fact]
        public void InvertedSticksSwapMoveAndAim()
        {
            Harness.Run(() =>
            {
                InputState input = new InputState();
                Player player = Join(PlayerIndex.One);
                player.Options = InputMode.Southpaw;

                // With the sticks swapped, the right stick (0, 0.5) drives movement and is boosted
                // to 0.575. The left stick (0.3, 0) becomes the aim and is strong enough to fire.
                Sticks(input, PlayerIndex.One, new Vector2(0.3f, 0), new Vector2(0, 0.5f));
                NeutralInput result = input.GetInput(player, Vector3.Zero);
                Assert.Equal(new Vector2(0, 0.575f), result.MovementDirection);
                Assert.Equal(new Vector2(0.3f, 0), result.FireDirection);
                Assert.True(result.WantsToFire);
            });
        }
    }
}
