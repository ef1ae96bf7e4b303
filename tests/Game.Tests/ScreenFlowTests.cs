/*
 * Drives the screen manager through Harness, pressing virtual pad buttons and advancing game time
 * in seconds, then checks the screen stack. The tests cover the move from the intro to the main
 * menu, popups that keep the screen below them but take away its input, the credits and options
 * screens, the result screen between rounds, and gamepad vibration lasting only its set time.
 */
using System.Linq;
using GameStateManagement;
using Microsoft.Xna.Framework;
using Paint_Wars;
using Paint_Wars.Screens;
using VirtualPads;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The start of the game and the screen framework the menus run on.
    /// </summary>
    public class ScreenFlowTests
    {
        [Fact]
        public void IntroHandsOverToStartScreenWhichHandsOverToMainMenu()
        {
            Harness.Run(() =>
            {
                Harness.Manager.AddScreen(new IntroScreen(Harness.Game), null);
                Harness.Seconds(1);
                // A second without input leaves the intro on top. Only a Start press moves it on.
                Assert.IsType<IntroScreen>(Harness.Top);

                Harness.Tap(0, VirtualPad.Button.Start);
                Harness.Seconds(0.5);
                Assert.IsType<StartScreen>(Assert.Single(Harness.Screens));

                Harness.Tap(0, VirtualPad.Button.Start);
                Harness.Seconds(1);
                Assert.IsType<MainMenuScreen>(Assert.Single(Harness.Screens));
            });
        }

        [Fact]
        public void PopupLeavesScreenBelowDrawnAndOnlyTopScreenGetsInput()
        {
            Harness.Run(() =>
            {
                MainMenuScreen menu = Harness.OpenMainMenu();

                // Cancel on the main menu asks before exiting, in a popup.
                Harness.Tap(0, VirtualPad.Button.B);
                Harness.Seconds(0.5);
                Assert.IsType<MessageBoxScreen>(Harness.Top);
                // A popup does not hide the menu under it, which stays Active and drawn, but the
                // menu stops being the screen that takes input.
                Assert.Equal(ScreenState.Active, menu.ScreenState);
                Assert.False(menu.IsActive);

                // Only the popup takes the second cancel: no second popup opens.
                Harness.Tap(0, VirtualPad.Button.B);
                Harness.Seconds(0.5);
                // The second B press closes only the popup and does not exit the game.
                Assert.Same(menu, Assert.Single(Harness.Screens));
                Assert.True(menu.IsActive);
                Assert.False(Harness.ExitRequested);

                // A screen that is not a popup hides the menu once it is on.
                Harness.Tap(0, VirtualPad.Button.DPadDown);
                Harness.Tap(0, VirtualPad.Button.A);
                Harness.Seconds(1);
                Assert.IsType<OptionsMenuScreen>(Harness.Top);
                Assert.Equal(ScreenState.Hidden, menu.ScreenState);
            });
        }

        [Fact]
        public void CreditsOpenFromMainMenuAndBackReturns()
        {
            Harness.Run(() =>
            {
                MainMenuScreen menu = Harness.OpenMainMenu();
                // Two steps down selects credits. A on the credits screen closes it again.
                Harness.Tap(0, VirtualPad.Button.DPadDown);
                Harness.Tap(0, VirtualPad.Button.DPadDown);
                Harness.Tap(0, VirtualPad.Button.A);
                Harness.Seconds(0.6);
                Assert.IsType<CreditsScreen>(Harness.Top);

                Harness.Tap(0, VirtualPad.Button.A);
                Harness.Seconds(0.6);
                Assert.Same(menu, Assert.Single(Harness.Screens));
            });
        }

        [Fact]
        public void ResultScreenSelectStartsNextRoundAndAfterLastReturnsToMainMenu()
        {
            Harness.Run(() =>
            {
                GameplayScreen gameplay = Harness.StartMatch();
                // Starting on round 4 of 5, the loop plays the last two rounds. Each one waits 4.2
                // s, empties ship 1's energy, then waits 5.5 s for the result screen to come up.
                Globals.maxRounds = 5;
                Globals.round = 4;

                for (int round = 4; round <= 5; round++)
                {
                    Harness.Seconds(4.2);
                    Globals.shipList[1].ReduceEnergy(100);
                    Harness.Seconds(5.5);
                    Assert.IsType<ResultScreen>(Harness.Top);

                    Harness.Tap(1, VirtualPad.Button.A);
                    // The A press on pad 1 moves the round counter on straight away, before any
                    // transition time passes.
                    Assert.Equal(round + 1, Globals.round);
                    Harness.Seconds(0.6);
                }

                Assert.DoesNotContain(gameplay, Harness.Screens);
                Assert.IsType<MainMenuScreen>(Harness.Top);
            });
        }

        [Fact]
        public void VibrationStopsAfterItsDuration()
        {
            Harness.Run(() =>
            {
                // Pad two vibrates for 200 ms at 0.2 on both motors. At 100 ms it is still running
                // and pad one stays still. By 250 ms both motors are back at zero.
                Game1.inputManager.AddVibration(Harness.Now, PlayerIndex.Two, 200, 0.2f, 0.2f);
                Harness.Seconds(0.1);
                Assert.Equal(0.2f, Harness.Pads[1].LeftMotor, 2);
                Assert.Equal(0.2f, Harness.Pads[1].RightMotor, 2);
                Assert.Equal(0f, Harness.Pads[0].LeftMotor);

                Harness.Seconds(0.15);
                Assert.Equal(0f, Harness.Pads[1].LeftMotor);
                Assert.Equal(0f, Harness.Pads[1].RightMotor);
            });
        }
    }
}
