using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using GameStateManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Paint_Wars;
using Paint_Wars.Screens;
using VirtualPads;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// One Game1 for the whole run, with two virtual pads (PlayerIndex One and Two), on a thread
    /// of its own: SDL and OpenGL belong to the thread that created them. A frame is what the
    /// game's loop does, with a fixed step of game time: SDL's events, then Game1.Update and Draw.
    /// </summary>
    static class Harness
    {
        public static Game1 Game;
        public static VirtualPad[] Pads;
        public static readonly TimeSpan Step = TimeSpan.FromTicks(166667);

        static BlockingCollection<Action> work = new BlockingCollection<Action>();
        static TimeSpan total;
        static GameTime now = new GameTime();
        static Action pumpEvents, update, draw;
        static List<Keys> keys;
        static Exception startFailure;

        static Harness()
        {
            Thread thread = new Thread(() =>
            {
                try
                {
                    Start();
                }
                catch (Exception e)
                {
                    startFailure = e;
                }

                foreach (Action action in work.GetConsumingEnumerable())
                    action();
            });
            thread.IsBackground = true;
            thread.Start();
        }

        static void Start()
        {
            Game = new Game1();
            Pads = new VirtualPad[] { new VirtualPad(), new VirtualPad() };
            Game.RunOneFrame();

            object platform = typeof(Microsoft.Xna.Framework.Game).GetField("Platform", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game);
            pumpEvents = (Action)platform.GetType().GetMethod("SdlRunLoop", BindingFlags.NonPublic | BindingFlags.Instance).CreateDelegate(typeof(Action), platform);
            update = () => Invoke("Update");
            draw = () => Invoke("Draw");
            keys = (List<Keys>)typeof(Keyboard).GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        }

        static void Invoke(string method)
        {
            typeof(Microsoft.Xna.Framework.Game).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Game, new object[] { now });
        }

        /// <summary>
        /// Runs a test's body on the game's thread, from a fresh start: no screens, nobody joined,
        /// trial mode, nobody signed in, pads and keys released.
        /// </summary>
        public static void Run(Action body)
        {
            ExceptionDispatchInfo failure = null;
            ManualResetEventSlim done = new ManualResetEventSlim();
            work.Add(() =>
            {
                try
                {
                    if (startFailure != null)
                        throw new InvalidOperationException("The game did not start.", startFailure);
                    Reset();
                    body();
                }
                catch (Exception e)
                {
                    failure = ExceptionDispatchInfo.Capture(e is TargetInvocationException ? e.InnerException : e);
                }
                done.Set();
            });
            done.Wait();
            if (failure != null)
                failure.Throw();
        }

        static void Reset()
        {
            foreach (GameScreen screen in Manager.GetScreens())
                Manager.RemoveScreen(screen);

            Globals.playerList.Clear();
            Globals.shipList.Clear();
            Globals.bulletList.Clear();
            Globals.wallList.Clear();
            Globals.extraList.Clear();
            Globals.score = new Score();
            Globals.round = 1;
            Globals.maxRounds = 15;
            Globals.musicVolume = 8;
            Globals.sfxVolume = 8;
            Guide.IsTrialMode = true;
            Gamer.SignOutAll();
            Globals.debug.IsWriteAble = false;
            Globals.debug.Clear();
            typeof(Microsoft.Xna.Framework.Game).GetField("_shouldExit", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Game, false);

            foreach (VirtualPad pad in Pads)
            {
                foreach (VirtualPad.Button button in Enum.GetValues(typeof(VirtualPad.Button)))
                    pad.SetButton(button, false);
                pad.SetStick(false, 0, 0);
                pad.SetStick(true, 0, 0);
            }
            keys.Clear();

            // Cues play in real time, which runs far slower than the tests' game time.
            foreach (Cue cue in ActiveCues())
                cue.Stop(AudioStopOptions.Immediate);
            Frames(2);
        }

        public static ScreenManager Manager
        {
            get { return (ScreenManager)Game.Components[0]; }
        }

        public static GameScreen[] Screens
        {
            get { return Manager.GetScreens(); }
        }

        public static GameScreen Top
        {
            get { return Screens.Last(); }
        }

        public static GameTime Now
        {
            get { return now; }
        }

        public static bool ExitRequested
        {
            get { return (bool)typeof(Microsoft.Xna.Framework.Game).GetField("_shouldExit", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game); }
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                total += Step;
                now = new GameTime(total, Step);
                pumpEvents();
                update();
                draw();
            }
        }

        public static void Seconds(double seconds)
        {
            Frames((int)Math.Ceiling(seconds / Step.TotalSeconds));
        }

        /// <summary>
        /// Down for one frame, then up for one.
        /// </summary>
        public static void Tap(int pad, VirtualPad.Button button)
        {
            Pads[pad].SetButton(button, true);
            Frames(1);
            Pads[pad].SetButton(button, false);
            Frames(1);
        }

        public static void Key(Keys key, bool down)
        {
            if (down && !keys.Contains(key))
                keys.Add(key);
            else if (!down)
                keys.Remove(key);
        }

        public static void TapKey(Keys key)
        {
            Key(key, true);
            Frames(1);
            Key(key, false);
            Frames(1);
        }

        /// <summary>
        /// Presses or releases a mouse button through the X server, where the game reads it.
        /// </summary>
        public static void MouseButton(bool down)
        {
            Process.Start("xdotool", (down ? "mousedown" : "mouseup") + " 1").WaitForExit();
        }

        /// <summary>
        /// The back buffer's pixels in an area, as the last frame drew them.
        /// </summary>
        public static Color[] Pixels(Rectangle area)
        {
            Color[] pixels = new Color[area.Width * area.Height];
            Game.GraphicsDevice.GetBackBufferData(area, pixels, 0, pixels.Length);
            return pixels;
        }

        /// <summary>
        /// The main menu as the start screen leaves it, fully on.
        /// </summary>
        public static MainMenuScreen OpenMainMenu()
        {
            MainMenuScreen menu = new MainMenuScreen();
            Manager.AddScreen(menu, null);
            Seconds(0.6);
            return menu;
        }

        /// <summary>
        /// The lobby as the main menu opens it, fully on.
        /// </summary>
        public static LobbyScreen OpenLobby()
        {
            LobbyScreen lobby = new LobbyScreen();
            Manager.AddScreen(lobby, null);
            Seconds(0.6);
            return lobby;
        }

        /// <summary>
        /// Joins both pads in the lobby and starts a match, as players do. The round has just
        /// begun when it returns.
        /// </summary>
        public static GameplayScreen StartMatch()
        {
            OpenLobby();
            Tap(0, VirtualPad.Button.X);
            Tap(1, VirtualPad.Button.X);
            Tap(0, VirtualPad.Button.A);
            return Screens.OfType<GameplayScreen>().Single();
        }

        /// <summary>
        /// The names of the cues playing now.
        /// </summary>
        public static string[] PlayingCues()
        {
            return ActiveCues().Where(cue => cue.IsPlaying).Select(cue => cue.Name).ToArray();
        }

        static Cue[] ActiveCues()
        {
            return ((List<Cue>)typeof(AudioEngine).GetField("ActiveCues", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Globals.engine)).ToArray();
        }

        /// <summary>
        /// Where a point of the arena is drawn, as Ship.NewDraw maps it.
        /// </summary>
        public static Point ScreenPoint(Vector3 position)
        {
            return new Point((int)((position.X / 587f + 0.5f) * 1280), (int)((position.Z / 330f + 0.5f) * 720));
        }

        /// <summary>
        /// A private field of one of the game's objects, where nothing else shows it.
        /// </summary>
        public static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }
    }
}
