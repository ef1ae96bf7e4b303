/*
 * Shows the title screen: a paper background, the logo and a pulsing "Press Start" line. When any
 * player presses menu-select, the screen sets an exiting flag; from then on each Update slides the
 * logo up and right and shrinks it. More than 500 ms after the first exiting frame, it adds
 * MainMenuScreen and exits itself. Initialize sets the layout positions, and LoadContent loads the
 * font and computes the text and logo origins.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GameStateManagement;

namespace Paint_Wars.Screens
{
    public class StartScreen : GameScreen
    {
        Game1 game;
        PlayerIndex playerIndex;

        Rectangle uiBounds, titleBounds;

        Vector2 zeroPos, startPos, startOrigin;
        Vector2 logoPos, logoOrigin;
        float logoScale;

        SpriteFont font;

        double exitingStartTime;
        bool exiting = false;

        public StartScreen(Game1 game)
        {
            this.game = game;
        }

        public override void Initialize()
        {
            base.Initialize();

            //Create the bounding rectangle for our title.
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            int titleSafeYInset = (int)(viewport.Height * 0.05);

            // The layout uses a fixed 1280 by 720 area whatever the viewport size, so startPos
            // comes out at (640, 648).
            uiBounds = new Rectangle(0, 0, 1280, 720);
            titleBounds = new Rectangle(uiBounds.X, uiBounds.Y, uiBounds.Width, viewport.Height / 2 - titleSafeYInset);


            zeroPos = new Vector2(0, 0);
            startPos = new Vector2(uiBounds.X + uiBounds.Width / 2, uiBounds.Height * 0.9f);

            logoPos = new Vector2(640, 300);
            logoScale = 1;
            exitingStartTime = 0;
        }

        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;

            font = content.Load<SpriteFont>("Arcade");

            startOrigin = font.MeasureString("Press Start") / 2f;

            logoOrigin = new Vector2(Globals.logoTexture.Width / 2, Globals.logoTexture.Height / 2);

            base.LoadContent();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            if (!exiting)
            {
                // A null controlling player accepts select from any pad, and the pad that pressed
                // it is stored in playerIndex.
                if (Game1.inputState.IsMenuSelect(null, out playerIndex))
                {
                    exiting = true;

                }

            }
            // Checked again rather than with else, so the exit animation begins on the same frame
            // as the press.
            if (exiting)
            {
                FinishStart(gameTime);
            }

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        private void FinishStart(GameTime gameTime)
        {
            // Zero marks that the exit has not started yet, so the start time is recorded only on
            // the first FinishStart call.
            if (exitingStartTime == 0)
            {
                exitingStartTime = gameTime.TotalGameTime.TotalMilliseconds;
            }
            // Per elapsed millisecond the logo moves 0.6 right, 0.2 up and shrinks by 0.001 in
            // scale, so over 500 ms it moves about 300 right and 100 up and its scale falls from 1
            // to about 0.5.
            logoPos.X += (float)(gameTime.ElapsedGameTime.TotalMilliseconds * 0.6);
            logoPos.Y -= (float)(gameTime.ElapsedGameTime.TotalMilliseconds * 0.2);

            logoScale -= (float)(gameTime.ElapsedGameTime.TotalMilliseconds * 0.001);

            if (gameTime.TotalGameTime.TotalMilliseconds > exitingStartTime + 500)
            {
                ScreenManager.AddScreen(new MainMenuScreen(), null);
                ExitScreen();
            }

        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            spriteBatch.Begin();

            spriteBatch.Draw(Globals.paperTexture, zeroPos, Color.White);
            spriteBatch.Draw(Globals.logoTexture, logoPos, null, Color.White, 0f, logoOrigin, logoScale, SpriteEffects.None, 0.5f);

            float pulseRate = 2;
            // Cosine is mapped from the range -1 to 1 onto 0 to 1 for the alpha; at 2 radians per
            // second the text fades out and back in about every 3.14 seconds.
            float t = (float)Math.Cos(gameTime.TotalGameTime.TotalSeconds * pulseRate);
            t = (t + 1) / 2;
            Color animatedColor = new Color(0, 0, 0, t);
            spriteBatch.DrawString(font, "Press Start", startPos, animatedColor, 0f, startOrigin, 2.0f, SpriteEffects.None, 0.1f);

            spriteBatch.End();

        }
    }
}
