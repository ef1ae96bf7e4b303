/*
 * Plays a scripted intro: LoadContent loads the textures and builds a fixed list of timed sprite
 * movements, each with linear motion, interpolated scale and alpha, and constant spin. Update
 * counts elapsed seconds, starts the music on its first call and fires three one-shot sound cues
 * at set times. Once every movement's time window has passed, or a Start, Escape, Enter or Space
 * press is seen, it adds StartScreen and exits. Draw recomputes each visible sprite purely from
 * passedTime, so no sprite carries animation state between frames. LoadContent must run before
 * Update or Draw, since movements is only built there.
 */
#region Using Statements
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion

namespace Paint_Wars.Screens
{
    /// <summary>
    /// The intro screen is the first thing displayed when the game starts up.
    /// </summary>
    class IntroScreen : GameStateManagement.GameScreen
    {
        /// <summary>
        /// Passed on to the StartScreen created when the intro ends.
        /// </summary>
        Game1 game;
        /// <summary>
        /// Created lazily on the first Update; null means the music has not started yet.
        /// </summary>
        Cue music;

        /// <summary>
        /// Seconds since the first Update; this single clock drives every movement and sound cue.
        /// </summary>
        double passedTime;
        /// <summary>
        /// One sprite's timeline: position moves at velocity in pixels per second, while scale and
        /// alpha are interpolated from start to end over duration.
        /// </summary>
        private struct Movement
        {
            public Texture2D texture;
            public double timeStart;
            public double duration;
            public Vector2 startPoint;
            public Vector2 velocity;
            public float scaleStart;
            public float scaleEnd;
            public float alphaStart;
            public float alphaEnd;
            public float rotationStart;
            public float rotationVelocity;
            public Movement(Texture2D texture, double timeStart, double duration, Vector2 startPoint, Vector2 velocity,
                float scaleStart, float scaleEnd, float alphaStart, float alphaEnd, float rotationStart, float rotationVelocity)
            {
                this.texture = texture;
                this.timeStart = timeStart;
                this.duration = duration;
                this.startPoint = startPoint;
                this.velocity = velocity;
                this.scaleStart = scaleStart;
                this.scaleEnd = scaleEnd;
                this.alphaStart = alphaStart;
                this.alphaEnd = alphaEnd;
                this.rotationStart = rotationStart;
                this.rotationVelocity = rotationVelocity;
            }
        }
        List<Movement> movements;

        Texture2D boxGloveTex;
        Texture2D smileyTex1;
        Texture2D smileyTex2;
        Texture2D smileyTex3;
        Texture2D smileyTex4_1;
        Texture2D smileyTex4_2;
        /// <summary>
        /// Scratch values that Draw overwrites for each movement; the values set in Initialize are
        /// never drawn.
        /// </summary>
        Vector2 spritePos;
        Vector2 spriteOrigin;
        float spriteScale;
        float spriteRotation;
        float spriteAlpha;
        Color spriteColor;

        /// <summary>
        /// Each flag makes its sound cue play once.
        /// </summary>
        bool isPlayingHuff;
        bool isPlayingHit;
        bool isPlayingAaah;

        #region Initialization


        public IntroScreen(Game1 game)
        {
            this.game = game;
        }


        public override void Initialize()
        {
            passedTime = 0;
            spritePos = new Vector2();
            spriteOrigin = new Vector2();
            spriteScale = 1;
            spriteRotation = 0;
            spriteAlpha = 1;
            spriteColor = new Color(1, 1, 1, 1);
        }


        #endregion

        #region Update and Draw

        public override void LoadContent()
        {
            // Logo and paper textures are stored on Globals, not on this screen.
            Globals.logoTexture = ScreenManager.Game.Content.Load<Texture2D>(@"Textures\logo");
            Globals.paperTexture = ScreenManager.Game.Content.Load<Texture2D>(@"Textures\paper");
            boxGloveTex = ScreenManager.Game.Content.Load<Texture2D>(@"Textures\boxingglove");
            smileyTex1 = ScreenManager.Game.Content.Load<Texture2D>(@"Textures\smiley_1");
            smileyTex2 = ScreenManager.Game.Content.Load<Texture2D>(@"Textures\smiley_2");
            smileyTex3 = ScreenManager.Game.Content.Load<Texture2D>(@"Textures\smiley_3");
            smileyTex4_1 = ScreenManager.Game.Content.Load<Texture2D>(@"Textures\smiley_4_1");
            smileyTex4_2 = ScreenManager.Game.Content.Load<Texture2D>(@"Textures\smiley_4_2");

            // Has to run after the loads, because each Movement stores the texture reference it is
            // given at construction.
            PopulateMovements();
        }

        /// <summary>
        /// The timeline runs: smileys from 0.1 s to 9.3 s, boxing glove 7.65–8.65 s, logo from 9.6
        /// s, paper 12.6–17.6 s; the last logo entry also ends at 9.8 + 7.8 = 17.6 s, so the intro
        /// lasts 17.6 s.
        /// </summary>
        private void PopulateMovements()
        {
            movements = new List<Movement>();
            Movement m;

            // Team graphics animation
            m = new Movement(smileyTex1, 0.1, 2.4, new Vector2(-100, 400), new Vector2(700, 0), 0.8f, 0.5f, 1, 1, -1, 3);
            // Travels from x = -100 at 700 px/s for 2.4 s, ending at x = 1580, while shrinking
            // from 0.8 to 0.5.
            movements.Add(m);

            m = new Movement(smileyTex2, 2.4, 2.3, new Vector2(900, -100), new Vector2(-100, 450), 0.4f, 0.5f, 1, 1, 1, -0.5f);
            movements.Add(m);

            m = new Movement(smileyTex3, 4.7, 2.3, new Vector2(300, 780), new Vector2(150, -250), 1, 0.3f, 1, 0, -1, 1);
            movements.Add(m);

            // This frame fades in and grows from 7.0 s; at 520 + 20 × 1.15 = 543 the next frame
            // takes over at the same spot and fades out.
            m = new Movement(smileyTex4_1, 7.0, 1.15, new Vector2(520, 360), new Vector2(20, 0), 0.3f, 0.7f, 0, 1, 0, 0);
            movements.Add(m);

            m = new Movement(smileyTex4_2, 8.15, 1.15, new Vector2(543, 360), new Vector2(20, 0), 0.7f, 0.3f, 1, 0, 0, 0);
            movements.Add(m);

            // The glove moves left at 800 px/s for 0.5 s, from x = 1340 to 940, arriving at 8.15
            // s, where the next entry holds it at 940 for another 0.5 s.
            m = new Movement(boxGloveTex, 7.65, 0.5, new Vector2(1340, 360), new Vector2(-800, 0), 0.8f, 0.8f, 1, 1, 0, 0);
            movements.Add(m);

            m = new Movement(boxGloveTex, 8.15, 0.5, new Vector2(940, 360), new Vector2(0, 0), 0.8f, 0.8f, 1, 1, 0, 0);
            movements.Add(m);

            // Logo animation
            m = new Movement(Globals.paperTexture, 12.6, 5, new Vector2(640, 360), new Vector2(0, 0), 1, 1, 0, 1, 0, 0);
            // Paper fades in from alpha 0 to 1 over 5 s; all entries share layer depth 0.5 in
            // Deferred mode, so list order decides overlap and the logo entries after it draw on
            // top.
            movements.Add(m);

            // The logo pops in at scale 2 and shrinks to 1 over 0.2 s, then the next entry holds
            // it still from 9.8 s.
            m = new Movement(Globals.logoTexture, 9.6, 0.2f, new Vector2(640, 300), new Vector2(0, 0), 2, 1, 1, 1, 0, 0);
            movements.Add(m);

            m = new Movement(Globals.logoTexture, 9.8, 7.8f, new Vector2(640, 300), new Vector2(0, 0), 1, 1, 1, 1, 0, 0);
            movements.Add(m);

        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            if (music == null)
            {
                music = Globals.soundBank.GetCue("Intro");
                // Maps musicVolume linearly, the same way as sound effects: 0 gives -45 and 5
                // gives -19.5.
                music.SetVariable("Volume", -45.0f + Globals.musicVolume * 5.1f);
                music.Play();
            }

            passedTime += gameTime.ElapsedGameTime.TotalSeconds;

            // Play sounds at certain times
            if (!isPlayingHuff && passedTime > 7.65)
            {
                // Timed to the glove: huff as it starts moving at 7.65 s, hit as it arrives at
                // 8.15 s, and aaah shortly after at 8.30 s.
                Cue cueToPlay = Globals.soundBank.GetCue("huff");
                cueToPlay.SetVariable("Volume", -45.0f + Globals.sfxVolume * 5.1f);
                cueToPlay.Play();
                isPlayingHuff = true;
            }
            if (!isPlayingHit && passedTime > 8.15)
            {
                Cue cueToPlay = Globals.soundBank.GetCue("hit");
                cueToPlay.SetVariable("Volume", -45.0f + Globals.sfxVolume * 5.1f);
                cueToPlay.Play();
                isPlayingHit = true;
            }
            if (!isPlayingAaah && passedTime > 8.30)
            {
                Cue cueToPlay = Globals.soundBank.GetCue("aaah");
                cueToPlay.SetVariable("Volume", -45.0f + Globals.sfxVolume * 5.1f);
                cueToPlay.Play();
                isPlayingAaah = true;
            }

            // Check if all animations are finished
            bool allMovementsFinished = true;
            // The intro is finished only once passedTime has passed every timeStart + duration,
            // i.e. 17.6 s.
            foreach (Movement m in movements)
            {
                if (passedTime < m.timeStart + m.duration)
                {
                    allMovementsFinished = false;
                }
            }

            // When player presses start, continue to StartScreen
            if (GamePad.GetState(PlayerIndex.One).Buttons.Start == ButtonState.Pressed ||
                GamePad.GetState(PlayerIndex.Two).Buttons.Start == ButtonState.Pressed ||
                GamePad.GetState(PlayerIndex.Three).Buttons.Start == ButtonState.Pressed ||
                GamePad.GetState(PlayerIndex.Four).Buttons.Start == ButtonState.Pressed ||
                Keyboard.GetState().IsKeyDown(Keys.Escape) ||
                Keyboard.GetState().IsKeyDown(Keys.Enter) ||
                Keyboard.GetState().IsKeyDown(Keys.Space))
                allMovementsFinished = true;

            // music is non-null here because it is created earlier in this same Update.
            if (allMovementsFinished)
            {
                ScreenManager.AddScreen(new StartScreen(game), null);

                music.Stop(AudioStopOptions.AsAuthored);
                ExitScreen();
            }

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }


        /// <summary>
        /// Draws the intro animation.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            // NonPremultiplied blending lets the straight alpha in spriteColor fade the sprites.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            // Draw from movement list
            foreach (Movement m in movements)
            {
                // The window test is strict, so a sprite is not drawn at the exact instants it
                // starts and ends.
                if (passedTime > m.timeStart && passedTime < m.timeStart + m.duration)
                {
                    spritePos.X = m.startPoint.X + m.velocity.X * (float)(passedTime - m.timeStart);
                    spritePos.Y = m.startPoint.Y + m.velocity.Y * (float)(passedTime - m.timeStart);
                    spriteOrigin.X = m.texture.Width / 2;
                    spriteOrigin.Y = m.texture.Height / 2;
                    // Spin uses absolute passedTime, not time since timeStart, so rotationStart is
                    // the angle at time zero; the first smiley at t = 1 s is at -1 + 3 = 2 rad.
                    spriteRotation = m.rotationStart + m.rotationVelocity * (float)passedTime;
                    // Linear interpolation: halfway through the third smiley's window (t = 5.85
                    // s), scale 1→0.3 gives 0.65 and alpha 1→0 gives 0.5.
                    spriteScale = (m.scaleEnd - m.scaleStart) * (float)((passedTime - m.timeStart) / m.duration) + m.scaleStart;
                    spriteAlpha = (m.alphaEnd - m.alphaStart) * (float)((passedTime - m.timeStart) / m.duration) + m.alphaStart;
                    // White tint, so only alpha changes how the texture looks.
                    spriteColor = new Color(1, 1, 1, spriteAlpha);

                    spriteBatch.Draw(m.texture, spritePos, null, spriteColor, spriteRotation, spriteOrigin, spriteScale, SpriteEffects.None, 0.5f);
                }
            }

            spriteBatch.End();
        }


        #endregion
    }
}
