#region Using Statements
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
#if WINDOWS_PHONE
using Microsoft.Xna.Framework.Media;
#endif
#endregion

namespace Paint_Wars
{
    class EnergyBar
    {
        private const int points = 4;
        private Color color;
        private int yPos;
        private short[] triangleStripIndices;
        private VertexPositionColor[] pointList;
        private Rectangle source, destination;

        public EnergyBar(Color color, int yPos)
        {
            this.color = color;
            this.yPos = yPos;
            
            source = new Rectangle(120, 120, 1, 1);
            destination = new Rectangle(0, yPos, 50, 7);
            
            pointList = new VertexPositionColor[points];
            pointList[0] = new VertexPositionColor(new Vector3(0, 0, 0), color);
            pointList[1] = new VertexPositionColor(new Vector3(20, 0, 0), color);
            pointList[2] = new VertexPositionColor(new Vector3(20, 0, 3), color);
            pointList[3] = new VertexPositionColor(new Vector3(0, 0, 3), color);

            triangleStripIndices = new short[points];
            for (int i = 0; i < points; i++)
            {
                triangleStripIndices[i] = (short)i;
            }
            triangleStripIndices = new short[] { 0, 1, 2, 3};
        }

        public void Draw(SpriteBatch spriteBatch, float energy, float xPos)
        {
            float normXPos = ((xPos / 587f) + 0.5f) * Game1.graphics.PreferredBackBufferWidth;
            destination.X = (int)normXPos - 25;
            destination.Width = (int)(energy * 0.5f);
            spriteBatch.Draw(Globals.bulletTexture, destination, source, color);
        }
    }
}
