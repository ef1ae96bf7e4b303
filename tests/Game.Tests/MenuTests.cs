/*
 * Checks the menu screens end to end: the main menu's wrapping cursor, its trial-only Buy entry
 * and exit confirmation, the options screen's volume entries, and the lobby's joining, stick
 * switching, round count, start and back. Each test opens a screen and waits about 0.6 seconds of
 * game time for it to come on. It then taps pad buttons for one frame down and one up, and asserts
 * on Globals, the screen stack or back-buffer pixels. The expected numbers rely on Reset's
 * starting values: trial mode on, volumes at 8 and 15 rounds.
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
    /// The main menu, the options and the lobby, driven by the pads.
    /// </summary>
    public class MenuTests
    {
        /// <summary>
        /// Matches red above 150 with green below 60 and blue below 90, the colour the Buy text is
        /// tested for.
        /// </summary>
        static bool HasCrimson(Color[] pixels)
        {
            return pixels.Any(pixel => pixel.R > 150 && pixel.G < 60 && pixel.B < 90);
        }

        [Fact]
        public void MainMenuWrapsAndInTrialBuyOpensTheNoBuyMessageWhichBCloses()
        {
            Harness.Run(() =>
            {
                Harness.OpenMainMenu();

                // Up from the first entry wraps to the last, which in trial mode is Buy.
                Harness.Tap(1, VirtualPad.Button.DPadUp);
                // Pad Two presses A, so the box that opens must be controlled by PlayerIndex.Two.
                Harness.Tap(1, VirtualPad.Button.A);
                // 0.3 s, 18 frames, lets the message box come on before it is checked.
                Harness.Seconds(0.3);
                MessageBoxNoBuyScreen box = Assert.IsType<MessageBoxNoBuyScreen>(Harness.Top);
                Assert.Equal(PlayerIndex.Two, box.ControllingPlayer);

                // B closes the box and leaves the cursor on Buy, the last entry, which is why Down
                // next wraps to the first.
                Harness.Tap(1, VirtualPad.Button.B);
                Harness.Seconds(0.3);
                Assert.IsType<MainMenuScreen>(Assert.Single(Harness.Screens));

                // Down from the last entry wraps to Play Game.
                Harness.Tap(0, VirtualPad.Button.DPadDown);
                // A on Play Game pushes the lobby within the tap's two frames, so no extra wait is
                // needed.
                Harness.Tap(0, VirtualPad.Button.A);
                Assert.IsType<LobbyScreen>(Harness.Top);
            });
        }

        [Fact]
        public void PaidGameLosesTheBuyEntryAndText()
        {
            Harness.Run(() =>
            {
                // The strip where the Buy text is expected, near the bottom left of the 1280x720
                // back buffer.
                Rectangle buyText = new Rectangle(100, 590, 400, 20);
                Harness.OpenMainMenu();
                Assert.True(HasCrimson(Harness.Pixels(buyText)));

                // Leaving trial mode takes effect on the next drawn frame.
                Guide.IsTrialMode = false;
                Harness.Frames(1);
                Assert.False(HasCrimson(Harness.Pixels(buyText)));

                // Exit is the last entry now.
                Harness.Tap(0, VirtualPad.Button.DPadUp);
                // Exit's confirmation is a plain MessageBoxScreen, not the no-buy box that Buy
                // opens.
                Harness.Tap(0, VirtualPad.Button.A);
                Assert.IsType<MessageBoxScreen>(Harness.Top);
            });
        }

        [Fact]
        public void ExitAsksAndAcceptingExitsTheGame()
        {
            Harness.Run(() =>
            {
                Harness.OpenMainMenu();
                // In trial mode Exit is the fourth entry, ahead of Buy, so three Downs from Play
                // Game land on it.
                for (int i = 0; i < 3; i++)
                    Harness.Tap(0, VirtualPad.Button.DPadDown);
                Harness.Tap(0, VirtualPad.Button.A);
                Harness.Seconds(0.3);
                Assert.IsType<MessageBoxScreen>(Harness.Top);
                // The message is a private field read by reflection; StartsWith allows more text
                // after the question.
                Assert.StartsWith("Are you sure you want to exit?", Harness.Field<string>(Harness.Top, "message"));
                // ExitRequested reads Game's private _shouldExit, which Reset clears, so an exit
                // from an earlier test does not carry over.
                Assert.False(Harness.ExitRequested);

                Harness.Tap(0, VirtualPad.Button.A);
                Assert.True(Harness.ExitRequested);
            });
        }

        /// <summary>
        /// Also the menu entries' Left, Right and Selected events, as the options screen hooks them.
        /// </summary>
        [Fact]
        public void OptionsEntriesStepVolumesWrappingBothWaysAndBackLeaves()
        {
            Harness.Run(() =>
            {
                // Starting at the ends of the range shows the wrap: music at 10 goes to 0 with
                // Right, and sound at 0 goes to 10 with Left.
                Globals.musicVolume = 10;
                Globals.sfxVolume = 0;
                Harness.Manager.AddScreen(new OptionsMenuScreen(), null);
                Harness.Seconds(0.6);

                // The cursor starts on the music entry.
                Harness.Tap(0, VirtualPad.Button.DPadRight);
                Assert.Equal(0, Globals.musicVolume);
                Harness.Tap(0, VirtualPad.Button.DPadLeft);
                Assert.Equal(10, Globals.musicVolume);
                // Reset stopped every cue, so any "button-21" playing now must come from these
                // taps; music steps play none.
                Assert.DoesNotContain("button-21", Harness.PlayingCues());

                Harness.Tap(0, VirtualPad.Button.DPadDown);
                Harness.Tap(0, VirtualPad.Button.DPadLeft);
                Assert.Equal(10, Globals.sfxVolume);
                Assert.Contains("button-21", Harness.PlayingCues());
                Harness.Tap(0, VirtualPad.Button.DPadRight);
                Assert.Equal(0, Globals.sfxVolume);

                // Back is the third entry, and with nothing under the options screen the stack
                // ends empty.
                Harness.Tap(0, VirtualPad.Button.DPadDown);
                Harness.Tap(0, VirtualPad.Button.A);
                Harness.Seconds(0.6);
                Assert.Empty(Harness.Screens);
            });
        }

        [Fact]
        public void LobbyJoinsEachPadOnceAndSwitchesItsSticks()
        {
            Harness.Run(() =>
            {
                // Pad One signs in before the lobby opens; Pad Two stays signed out and keeps the
                // default name.
                Gamer.SignIn("Painter", PlayerIndex.One);
                Harness.OpenLobby();

                Harness.Tap(1, VirtualPad.Button.X);
                // A second X from the same pad must not add a second player.
                Harness.Tap(1, VirtualPad.Button.X);
                Player two = Assert.Single(Globals.playerList);
                Assert.Equal("Player Two", two.Name);
                // Index is the pad's index, 1, although this player is first in the list.
                Assert.Equal(1, two.Index);

                Harness.Tap(0, VirtualPad.Button.X);
                // Pad One's player is appended after Pad Two's, so it sits at list index 1.
                Assert.Equal("Painter", Globals.playerList[1].Name);

                // Y toggles only the pressing pad's own player between Normal and Southpaw.
                Harness.Tap(1, VirtualPad.Button.Y);
                Assert.Equal(InputMode.Southpaw, two.Options);
                Assert.Equal(InputMode.Normal, Globals.playerList[1].Options);
                Harness.Tap(1, VirtualPad.Button.Y);
                Assert.Equal(InputMode.Normal, two.Options);
            });
        }

        [Fact]
        public void LobbyRoundsMoveByFiveWithinFiveToHundred()
        {
            Harness.Run(() =>
            {
                Harness.OpenLobby();
                // Down moves the cursor from Start Game to the rounds entry.
                Harness.Tap(0, VirtualPad.Button.DPadDown);

                // From Reset's 15, Right adds 5 to make 20, and A on the entry also adds 5 to make
                // 25.
                Harness.Tap(0, VirtualPad.Button.DPadRight);
                Assert.Equal(20, Globals.maxRounds);
                Harness.Tap(0, VirtualPad.Button.A);
                Assert.Equal(25, Globals.maxRounds);
                // Five Lefts from 25 would reach 0, but the value stops at 5.
                for (int i = 0; i < 5; i++)
                    Harness.Tap(0, VirtualPad.Button.DPadLeft);
                Assert.Equal(5, Globals.maxRounds);

                // Set straight to 95: the first Right reaches 100, and the second leaves it there.
                Globals.maxRounds = 95;
                Harness.Tap(0, VirtualPad.Button.DPadRight);
                Harness.Tap(0, VirtualPad.Button.DPadRight);
                Assert.Equal(100, Globals.maxRounds);
            });
        }

        [Fact]
        public void StartGameNeedsTwoPlayersThenStartsAFreshMatchAlone()
        {
            Harness.Run(() =>
            {
                // Round 7 and the kept Score object show whether starting a match resets them.
                Globals.round = 7;
                Score oldScore = Globals.score;
                LobbyScreen lobby = Harness.OpenLobby();

                Harness.Tap(0, VirtualPad.Button.X);
                // With one player, A on Start Game leaves the lobby as the only screen and the
                // score unchanged.
                Harness.Tap(0, VirtualPad.Button.A);
                Harness.Seconds(0.6);
                Assert.Same(lobby, Assert.Single(Harness.Screens));
                Assert.Same(oldScore, Globals.score);

                Harness.Tap(1, VirtualPad.Button.X);
                Harness.Tap(0, VirtualPad.Button.A);
                Harness.Seconds(0.6);
                Assert.IsType<GameplayScreen>(Assert.Single(Harness.Screens));
                // A fresh match has a new Score object, round 1 and one ship for each joined
                // player.
                Assert.NotSame(oldScore, Globals.score);
                Assert.Equal(1, Globals.round);
                Assert.Equal(2, Globals.shipList.Count);
            });
        }

        [Fact]
        public void LobbyBackLeaves()
        {
            Harness.Run(() =>
            {
                Harness.OpenLobby();
                // Up from Start Game wraps to the last entry, Back.
                Harness.Tap(0, VirtualPad.Button.DPadUp);
                Harness.Tap(0, VirtualPad.Button.A);
                Harness.Seconds(0.6);
                Assert.Empty(Harness.Screens);
            });
        }
    }
}
