#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using GameStateManagement;
using Paint_Wars.Screens;
#endregion

namespace Paint_Wars
{
    /// <summary>
    /// The game: owns the graphics, the shared input and the screen manager, and loads the content
    /// that Globals holds for every screen.
    /// </summary>
    public class Game1 : Game
    {
        /// <summary>
        /// The back buffer is 1280x720; every position in the screens assumes it.
        /// </summary>
        public static GraphicsDeviceManager graphics;

        /// <summary>
        /// Updated exactly once per frame, in Update, before any screen reads it: a second update
        /// in the same frame would make the last states equal the current ones, and every new
        /// press would be lost.
        /// </summary>
        public static InputState inputState = new InputState();

        public static InputManager inputManager = new InputManager();

        ScreenManager screenManager;
        NetworkManager networkManager;

        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;

            Content.RootDirectory = "Content";

            screenManager = new ScreenManager(this);
            Components.Add(screenManager);

            networkManager = new NetworkManager();

            screenManager.AddScreen(new IntroScreen(this), null);
        }

        /// <summary>
        /// Loads what Globals holds and no screen loads itself.
        /// </summary>
        protected override void LoadContent()
        {
            Globals.shipTexture = Content.Load<Texture2D>("Textures/ship");
            Globals.bulletTexture = Content.Load<Texture2D>("Textures/bullet");
            Globals.bombTexture = Content.Load<Texture2D>("Textures/bomb");
            Globals.extraReflectionTexture = Content.Load<Texture2D>("Textures/extra_reflection");
            Globals.extraBombTexture = Content.Load<Texture2D>("Textures/extra_bomb");
            Globals.extraFastTexture = Content.Load<Texture2D>("Textures/extra_fast");
            Globals.controllerTexture = Content.Load<Texture2D>("Textures/controller");
            Globals.xButtonTex = Content.Load<Texture2D>("Textures/xbutton");
            Globals.yButtonTex = Content.Load<Texture2D>("Textures/ybutton");
            Globals.scoreFont = Content.Load<SpriteFont>("Arcade");
            Globals.shipModel = Content.Load<Model>("Models/ship");

            Globals.engine = new AudioEngine("Content/Audio/audio.xgs");
            Globals.waveBank = new WaveBank(Globals.engine, "Content/Audio/waves.xwb");
            Globals.soundBank = new SoundBank(Globals.engine, "Content/Audio/sounds.xsb");
            Globals.listener = new AudioListener();

            Globals.debug.LoadContent(graphics, Globals.scoreFont);
        }

        protected override void Update(GameTime gameTime)
        {
            inputState.Update();
            inputManager.Update(gameTime);
            Globals.engine.Update();
            networkManager.Update();

            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.White);

            base.Draw(gameTime);

            // The debug lines go over every screen.
            screenManager.SpriteBatch.Begin();
            Globals.debug.Draw(screenManager.SpriteBatch);
            screenManager.SpriteBatch.End();
        }
    }
}
