/*
 * Floating score text above a ship that fades out over two seconds after each setScore call.
 * setScore stamps the time and text, Update recomputes the alpha from elapsed time, and Draw
 * centres the text 35 pixels above the ship's screen position.
 */
namespace Paint_Wars
{
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    class ScoreDisplay
    {
        Color color;
        float opacity = 0;
        double activationTime;

        string text;

        public ScoreDisplay(Vector3 color)
        {
            this.opacity = 0;
            this.color = new Color(color.X, color.Y, color.Z, opacity);
        }

        public void setScore(GameTime gameTime, string text)
        {
            this.activationTime  = gameTime.TotalGameTime.TotalSeconds;
            this.text = text;
        }

        public void Update(GameTime gameTime)
        {
            double duration = gameTime.TotalGameTime.TotalSeconds - activationTime;
            // Opacity = 1 − (d/2)²: 1 at d = 0, 0.75 at d = 1, 0 at d = 2, and negative
            // afterwards, which Draw treats as hidden.
            opacity = (float)(1 - Math.Pow(duration*0.5, 2));
            color.A = (byte)(opacity * 255);
        }

        public void Draw(Vector3 shipPosition, SpriteBatch spriteBatch)
        {
            // Nothing is drawn before the first setScore, since text is still null.
            if (this.text == null || this.opacity < 0)
                return;

            Vector2 textSize = Globals.scoreFont.MeasureString(text);

            Vector2 location = new Vector2((shipPosition.X / 587f + 0.5f) * Game1.graphics.PreferredBackBufferWidth,
                (shipPosition.Z / 330f + 0.5f) * Game1.graphics.PreferredBackBufferHeight - 35);
            
            Vector2 origin = new Vector2(textSize.X * 0.5f, textSize.Y * 0.5f);
            spriteBatch.DrawString(Globals.scoreFont, text, location, color, 0, origin, 1.0f, SpriteEffects.None, 0);
        }
    }
}
