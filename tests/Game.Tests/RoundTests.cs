/*
 * Plays whole rounds through two virtual pads and checks them by game state and back-buffer
 * pixels. It covers the intro and countdown, movement and fire, hits, a kill with its popup and
 * rumble, the round's end and the result screen, the next round's ships, music and level, and the
 * pause screen's resume and quit. Harness.StartMatch joins both pads and begins the round. After
 * that, time moves only by Frames and Seconds, so every wait is a count of steps of about 1/60 s.
 * The helpers test the pixels in small rectangles around points that Harness.ScreenPoint maps from
 * arena positions.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Paint_Wars;
using Paint_Wars.Screens;
using VirtualPads;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// A round of play with two pads, the results after it, and the pause.
    /// </summary>
    public class RoundTests
    {
        /// <summary>
        /// True if any pixel in the area, as the last frame drew it, passes the colour test.
        /// </summary>
        static bool Has(Rectangle area, System.Func<Color, bool> test)
        {
            return Harness.Pixels(area).Any(test);
        }

        /// <summary>
        /// Centred on the point: Around((100, 50), 12, 12) covers x 88 to 111 and y 38 to 61.
        /// </summary>
        static Rectangle Around(Point point, int halfWidth, int halfHeight)
        {
            return new Rectangle(point.X - halfWidth, point.Y - halfHeight, halfWidth * 2, halfHeight * 2);
        }

        static bool IsBlue(Color pixel)
        {
            return pixel.B > 150 && pixel.R < 100;
        }

        static bool IsRed(Color pixel)
        {
            return pixel.R > 150 && pixel.G < 100 && pixel.B < 100;
        }

        static bool IsBlack(Color pixel)
        {
            return pixel.R < 50 && pixel.G < 50 && pixel.B < 50;
        }

        [Fact]
        public void RoundIntroThenShipsMoveFireHitKillAndTheResultsShow()
        {
            Harness.Run(() =>
            {
                Harness.StartMatch();
                Ship first = Globals.shipList[0];
                Ship second = Globals.shipList[1];
                // The second ship's box is measured before the ship is drawn, so the test can
                // watch it appear.
                Rectangle secondShip = Around(Harness.ScreenPoint(second.Position), 12, 12);
                // A 10x10 box at the centre of the 1280x720 screen, where the countdown's black is
                // looked for.
                Rectangle center = Around(new Point(640, 360), 5, 5);

                // The ships appear in turn, and the countdown starts after a second.
                Harness.Seconds(0.4);
                // At 0.4 s the second ship and the countdown are both absent; by 1.2 s both show.
                Assert.False(Has(secondShip, IsBlue));
                Assert.False(Has(center, IsBlack));
                Harness.Seconds(0.8);
                Assert.True(Has(secondShip, IsBlue));
                Assert.True(Has(center, IsBlack));

                // Nothing moves during the four seconds of intro.
                Harness.Pads[0].SetStick(false, 1, 0);
                // The stick is pushed at about 1.2 s. At 3.7 s the ship is still at its spawn x of
                // -250, and by 4.2 s the countdown is gone and it has moved more than 10 units.
                Harness.Seconds(2.5);
                Assert.Equal(-250, first.Position.X);
                Harness.Seconds(0.5);
                Assert.False(Has(center, IsBlack));
                Assert.True(first.Position.X > -240);
                // A stick pushed only in x moves the ship only along x.
                Assert.Equal(-110, first.Position.Z);
                Harness.Pads[0].SetStick(false, 0, 0);

                // Aiming right fires along the row at the second ship: ten hits of 10 empty it.
                Harness.Pads[0].SetStick(true, 1, 0);
                // Steps one frame at a time until nine hits, with a cap of 400 frames so that
                // missing shots end the loop.
                for (int i = 0; i < 400 && Globals.score.GetHits(0) < 9; i++)
                    Harness.Frames(1);
                // Nine hits at 10 points each give 90, and the target is still alive.
                Assert.Equal(90, Globals.score.GetScore(0));
                Assert.True(second.IsAlive());
                // A 80x16 box centred 35 pixels above the first ship, where the red popup is
                // expected after the kill.
                Rectangle popup = Around(Harness.ScreenPoint(first.Position) - new Point(0, 35), 40, 8);
                Assert.False(Has(popup, IsRed));

                // The tenth hit kills: the score goes from 90 to 200, so the kill adds 100 on top
                // of the hit's 10.
                for (int i = 0; i < 100 && Globals.score.GetHits(0) < 10; i++)
                    Harness.Frames(1);
                Harness.Pads[0].SetStick(true, 0, 0);
                Assert.False(second.IsAlive());
                Assert.Equal(200, Globals.score.GetScore(0));
                Assert.Equal(new int[] { 1 }, Globals.score.GetKills(0));
                // One more frame so the popup is drawn.
                Harness.Frames(1);
                Assert.True(Has(popup, IsRed));
                // The victim's pad rumbles its low-frequency motor at 0.2 (OnRumble divides by
                // 65535), checked to two decimals, and stops within 0.25 s.
                Assert.Equal(0.2f, Harness.Pads[1].LeftMotor, 2);
                Harness.Seconds(0.25);
                Assert.Equal(0f, Harness.Pads[1].LeftMotor);

                // The last ship alive gets 25; three seconds on, the totals are added up.
                Harness.Seconds(2);
                // 200 plus 25 for being the last ship alive.
                Assert.Equal(225, Globals.score.GetScore(0));
                Assert.IsType<GameplayScreen>(Harness.Top);
                // After three more seconds the result screen is on top, and the overall totals and
                // player 0's rank are filled in.
                Harness.Seconds(3);
                Assert.IsType<ResultScreen>(Harness.Top);
                Assert.Equal(225, Globals.score.GetOverall(0));
                Assert.Equal(0, Globals.score.GetOverall(1));
                Assert.Equal(0, Globals.score.GetRanking(0));
            });
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void NextRoundBringsFreshShipsAndNextMusicAndOutsideTrialNextLevel(bool trial)
        {
            Harness.Run(() =>
            {
                // Set before the match starts, so the next round is built under this mode.
                Guide.IsTrialMode = trial;
                // One background pixel near the bottom right, used to spot a change of level.
                Rectangle background = new Rectangle(1000, 650, 1, 1);
                Harness.StartMatch();
                Assert.Contains("Melodic", Harness.PlayingCues());
                Color firstBackground = Harness.Pixels(background)[0];
                int firstWalls = Globals.wallList.Count;
                Ship firstShip = Globals.shipList[1];

                // After the intro the second ship is emptied directly; 5.5 s covers the end of the
                // round and the move to the results, where A continues.
                Harness.Seconds(4.2);
                firstShip.ReduceEnergy(100);
                Harness.Seconds(5.5);
                // A on the results starts round two, and one frame later round two's music cue is
                // playing.
                Harness.Tap(0, VirtualPad.Button.A);
                Harness.Frames(1);
                Assert.Contains("Multitest", Harness.PlayingCues());
                Harness.Seconds(0.6);

                // Ships are rebuilt, not revived: the old object is gone and every new ship is
                // alive.
                Assert.DoesNotContain(firstShip, Globals.shipList);
                Assert.All(Globals.shipList, ship => Assert.True(ship.IsAlive()));
                Assert.Equal(2, Globals.round);
                // In trial mode the level stays, with the same wall count and background pixel;
                // outside trial both change.
                if (trial)
                {
                    Assert.Equal(firstWalls, Globals.wallList.Count);
                    Assert.Equal(firstBackground, Harness.Pixels(background)[0]);
                }
                else
                {
                    Assert.NotEqual(firstWalls, Globals.wallList.Count);
                    Assert.NotEqual(firstBackground, Harness.Pixels(background)[0]);
                }
            });
        }

        [Fact]
        public void PauseNamesThePlayerAndStartOrBackResumes()
        {
            Harness.Run(() =>
            {
                GameplayScreen gameplay = Harness.StartMatch();
                // 4.2 s passes the intro, so the pause happens during play.
                Harness.Seconds(4.2);

                // Start on Pad Two opens the pause box in that player's name.
                Harness.Tap(1, VirtualPad.Button.Start);
                Assert.IsType<MessageBoxPauseScreen>(Harness.Top);
                Assert.StartsWith("Pause Player Two\n", Harness.Field<string>(Harness.Top, "message"));

                // The round stands still while paused.
                Harness.Pads[0].SetStick(false, 1, 0);
                Harness.Seconds(0.5);
                // X is still -250 after 30 frames of pushing right.
                Assert.Equal(-250, Globals.shipList[0].Position.X);
                Harness.Pads[0].SetStick(false, 0, 0);

                // Back on Pad One closes the box, although Pad Two opened it.
                Harness.Tap(0, VirtualPad.Button.Back);
                Harness.Seconds(0.3);
                Assert.Same(gameplay, Harness.Top);

                // Escape on the keyboard pauses in Player One's name.
                Harness.TapKey(Microsoft.Xna.Framework.Input.Keys.Escape);
                Assert.StartsWith("Pause Player One\n", Harness.Field<string>(Harness.Top, "message"));
                // Start from either pad resumes.
                Harness.Tap(1, VirtualPad.Button.Start);
                Harness.Seconds(0.3);
                Assert.Same(gameplay, Harness.Top);
            });
        }

        [Fact]
        public void HoldingAAndBInPauseReturnsToMainMenuWithMusicStopped()
        {
            Harness.Run(() =>
            {
                Harness.StartMatch();
                // This pauses during the intro, with the round's music still playing under the
                // box.
                Harness.Tap(1, VirtualPad.Button.Start);
                Assert.Contains("Melodic", Harness.PlayingCues());

                // A and B are held down together for one frame, then both are released.
                Harness.Pads[1].SetButton(VirtualPad.Button.A, true);
                Harness.Pads[1].SetButton(VirtualPad.Button.B, true);
                Harness.Frames(1);
                Harness.Pads[1].SetButton(VirtualPad.Button.A, false);
                Harness.Pads[1].SetButton(VirtualPad.Button.B, false);
                Harness.Seconds(0.3);

                // The gameplay screen is gone, the main menu is on top and the round's music cue
                // has stopped.
                Assert.IsType<MainMenuScreen>(Harness.Top);
                Assert.DoesNotContain(Harness.Screens, screen => screen is GameplayScreen);
                Assert.DoesNotContain("Melodic", Harness.PlayingCues());
            });
        }
    }
}
