/*
 * A straight arena wall that runs from its start point along +X or +Z by its length, slides in
 * from outside during the first two seconds of a round, and exposes its endpoints for ship
 * collision. Update sets only a drawing offset, so StartPoint and EndPoint, which Ship uses for
 * collision, stay at the final position throughout the slide.
 */
namespace Paint_Wars
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using System;

    class Wall
    {
        private Model model = Globals.wallModel;
        Vector3 color = Vector3.Zero;
        Vector3 position = Vector3.Zero;
        Vector3 endPoint = Vector3.Zero;
        Vector3 offset = Vector3.Zero;
        bool isHorizontal = true;
        float rotation = 0;
        float length = 1.0f;
        float width = 3.0f;

        public Wall(Vector3 position, bool isHorizontal, float length)
        {
            this.position = position;
            this.color = new Vector3(1.0f, 1.0f, 1.0f);
            this.length = length;
            this.isHorizontal = isHorizontal;
            this.rotation = 0;

            // Vertical walls get a −π/2 Y rotation, which turns the model's +X axis onto +Z to
            // match the EndPoint computed here.
            if (isHorizontal)
            {
                rotation = 0;
                endPoint = new Vector3(position.X + length, position.Y, position.Z);
            }
            else
            {
                rotation = -MathHelper.PiOver2;
                endPoint = new Vector3(position.X, position.Y, position.Z + length);
            }

            calculateCollisionLines();
        }

        private void calculateCollisionLines()
        {

        }

        public void Update(double timeInRound)
        {
            if (timeInRound > 2)
            {
                this.offset.X = 0;
                this.offset.Z = 0;
            }
            else
            {
                // The magnitude (2 − t)² × 100 is 400 at t = 0, 100 at t = 1 and 0 at t = 2. Its
                // sign pushes the wall outward from its side of the origin, so walls close in from
                // the edges.
                float magnitude = (float)((Math.Pow(2 - timeInRound, 2) * 100));
                if (isHorizontal && position.Z < 0) 
                    offset.Z = -magnitude;
                else if (isHorizontal && position.Z >= 0)
                    offset.Z = magnitude;
                else if (!isHorizontal && position.X < 0)
                    offset.X = -magnitude;
                else if (!isHorizontal && position.X >= 0)
                    offset.X = magnitude;
            }
            
        }

        public void Draw()
        {
            BasicEffect effect;

            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (Effect current_eff in mesh.Effects)
                {
                    effect = (BasicEffect)current_eff;
                    effect.DiffuseColor = color;
                    // A Y scale of 0 flattens the model, and scaling before rotation keeps the
                    // length along the wall's own axis.
                    effect.World = Matrix.CreateScale(length, 0, width)
                        * Matrix.CreateRotationY(rotation) 
                        * Matrix.CreateTranslation(position+offset);
                    effect.Projection = Globals.cameraProjectionMatrix;
                    effect.View = Globals.cameraViewMatrix;
                }
                mesh.Draw();
            }
        }

        public Vector3 StartPoint
        {
            get
            {
                return this.position;
            }
        }

        public Vector3 EndPoint
        {
            get
            {
                return this.endPoint;
            }
        }

        public bool IsHorizontal
        {
            get
            {
                return this.isHorizontal;
            }
        }
    }
}
