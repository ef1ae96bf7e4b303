/*
 * Drives one running Game1 through Harness.Run to check three parts joined to it: a keyboard
 * player who joins the lobby, fires at the mouse and moves with keys; a signed-in gamertag that
 * reaches a lobby player, and a network session that is replaced after it ends; and debug text
 * that is drawn only once writing is enabled. Each test starts from Harness's reset state and
 * advances time only in fixed frames. It reads results from Globals, from private fields by
 * reflection and from back-buffer pixels.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Paint_Wars;
using Paint_Wars.Screens;
using VirtualPads;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The keyboard-and-mouse player, the System Link session and the debug overlay, as Game1
    /// joins them.
    /// </summary>
    public class JoinedPartsTests
    {
        [Fact]
        public void KeyboardPlayerJoinsOnceIntoFreeSlotMovesWithKeysAndFiresTowardMouse()
        {
            Harness.Run(() =>
            {
                Harness.OpenLobby();

                // Pads One and Two are connected, so the keyboard takes slot Three.
                Harness.TapKey(Keys.X);
                // The second tap must not add a second player; Assert.Single below fails if the
                // keyboard joins twice.
                Harness.TapKey(Keys.X);
                Player keyboardPlayer = Assert.Single(Globals.playerList);
                Assert.True(keyboardPlayer.IsUsingKeyboard);
                Assert.Equal(PlayerIndex.Three, keyboardPlayer.Controller);
                Assert.Equal("Player Three", keyboardPlayer.Name);

                // Pad One joins as the second player, and Enter starts the match from the
                // keyboard.
                Harness.Tap(0, VirtualPad.Button.X);
                Harness.TapKey(Keys.Enter);
                // At Step this is Ceiling(4.5 / 0.0166667) = 270 frames, which runs past the round
                // intro.
                Harness.Seconds(4.5);

                // Slot 0 spawns at (-250, -110) and slot 2 at (-250, 130): aim at the first.
                Ship keyboardShip = Globals.shipList.Single(s => s.PlayerNo == 2);
                // Same mapping as Harness.ScreenPoint: x = (-250/587 + 0.5) * 1280, about 94, and
                // y = (-110/330 + 0.5) * 720, about 120.
                Mouse.SetPosition((int)((-250 / 587f + 0.5f) * 1280), (int)((-110 / 330f + 0.5f) * 720));
                // The press goes through xdotool to the X server, so it is released in finally
                // even if a frame throws; Reset releases pads and keys but not the mouse.
                Harness.MouseButton(true);
                try
                {
                    Harness.Frames(2);
                }
                finally
                {
                    Harness.MouseButton(false);
                }
                // Hits are counted by player number, 2 for the keyboard ship, and exactly one hit
                // is expected from the press.
                Harness.Seconds(1.2);
                Assert.Equal(1, Globals.score.GetHits(2));

                // Holding D for 30 frames must move the ship right by more than 20 units, while Z,
                // which maps to the screen's y, stays put.
                Vector3 start = keyboardShip.Position;
                Harness.Key(Keys.D, true);
                Harness.Seconds(0.5);
                Harness.Key(Keys.D, false);
                Assert.True(keyboardShip.Position.X > start.X + 20);
                Assert.Equal(start.Z, keyboardShip.Position.Z);
            });
        }

        [Fact]
        public void SignedInGamertagReachesLobbyPlayerThroughTheSession()
        {
            Harness.Run(() =>
            {
                Harness.OpenLobby();
                // Pad index 1 is PlayerIndex.Two; nobody is signed in yet, so the default name is
                // used.
                Harness.Tap(1, VirtualPad.Button.X);
                Assert.Equal("Player Two", Globals.playerList[0].Name);

                Gamer.SignIn("Painter", PlayerIndex.Two);
                Harness.Frames(1);
                Assert.Equal("Painter", Globals.playerList[0].Name);

                // A session that ends is dropped, and the next frame creates a new one.
                NetworkManager network = Harness.Field<NetworkManager>(Harness.Game, "networkManager");
                // The session is a private field read by reflection; if the field is renamed,
                // Harness.Field fails at run time, not at compile time.
                NetworkSession ended = Harness.Field<NetworkSession>(network, "session");
                ended.End(NetworkSessionEndReason.HostEndedSession);
                Harness.Frames(1);
                // NotNull and NotSame together show that a new session object took the ended one's
                // place within one frame.
                Assert.NotNull(Harness.Field<NetworkSession>(network, "session"));
                Assert.NotSame(ended, Harness.Field<NetworkSession>(network, "session"));
            });
        }

        [Fact]
        public void DebugLinesAreDrawnOnlyOnceWriteable()
        {
            Harness.Run(() =>
            {
                Rectangle area = new Rectangle(20, 10, 200, 24);

                // Reset removed every screen, so nothing else is drawn over this strip.
                Globals.debug.Write("Not shown");
                Harness.Frames(1);
                // Every pixel still White shows that text written while not writeable is not
                // drawn.
                Assert.All(Harness.Pixels(area), pixel => Assert.Equal(Color.White, pixel));

                Globals.debug.IsWriteAble = true;
                Globals.debug.Write("Shown");
                Harness.Frames(1);
                // Any pixel with red below 128 counts as dark text on the white field.
                Assert.Contains(Harness.Pixels(area), pixel => pixel.R < 128);
            });
        }
    }
}
