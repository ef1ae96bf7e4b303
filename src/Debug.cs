/*
 * Collects debug text lines and draws them as a black column on screen; text is kept only while
 * writing is switched on through IsWriteAble, and lines build up across frames until Clear is
 * called.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Paint_Wars
{
    class Debug
    {
        bool isWriteable;

        SpriteFont font;
        Vector2 position;
        Vector2 origin = new Vector2(0, 0);

        List<String> lines = new List<string>();

        public void LoadContent(GraphicsDeviceManager graphics, SpriteFont font)
        {
            this.font = font;
            position = new Vector2(10, 10);
        }

        public void Write(String text)
        {
            // isWriteable starts false, so every Write made before IsWriteAble is set to true is
            // dropped.
            if (isWriteable) lines.Add(text);
        }

        public void Clear()
        {
            lines.Clear();
        }

        /// <summary>
        /// Draw does not call Begin, so the caller must have the sprite batch begun; each line sits
        /// 30 pixels below the previous one, starting at (20, 10).
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            Vector2 position = new Vector2(20, 10);
            foreach (String line in lines)
            {
                spriteBatch.DrawString(font, line, position, Color.Black, 0f, origin, 1f, SpriteEffects.None, 0.5f);
                position.Y += 30;
            }
        }

        public bool IsWriteAble
        {
            set { isWriteable = value; }
        }
    }
}
