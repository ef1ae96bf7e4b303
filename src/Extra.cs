/*
 * A power-up pickup that waits five seconds, grows and spins into view, then bobs in place until a
 * live ship comes within reach and takes its weapon. Update runs a small state machine on total
 * game time. The waiting timer starts on the first call in the waiting state. UpdateAppearing
 * animates scale and rotation over timeToScale, and UpdateActive bobs the pickup and runs
 * CheckCollision. Draw renders the 3D model and NewDraw a sprite on the back buffer; both read the
 * scale, rotation and offset that Update sets, and ToBeRemoved tells the owner to discard the
 * pickup once it is picked.
 */
namespace Paint_Wars
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.GamerServices;
    using Microsoft.Xna.Framework.Graphics;
    using System;

    class Extra
    {
        Model model = Globals.extraBounceModel;
        Texture2D texture;
        Vector3 color = Vector3.Zero;
        Vector3 position = Vector3.Zero;
        Vector3 offset = Vector3.Zero;
        float rotation = 0;
        float scale = 0;
        const double timeToAppear = 5.0;
        const double timeToScale = 1.0;
        ExtraState state;
        Globals.WeaponType type;

        double startTime = 0;
        double appearingStartTime;
        double activeStartTime;

        public Extra(Vector3 position)
        {
            this.position = position;

            // Next(3) yields 0, 1 or 2, so each of the three weapon types is equally likely; trial
            // mode then overrides the pick below.
            int rnd = Globals.random.Next(3);
            switch (rnd)
            {
                case 0:
                    this.type = Globals.WeaponType.BOMB;
                    this.texture = Globals.extraBombTexture;
                    break;
                case 1:
                    this.type = Globals.WeaponType.FAST;
                    this.texture = Globals.extraFastTexture;
                    break;
                case 2:
                    this.type = Globals.WeaponType.RICOCHET;
                    this.texture = Globals.extraReflectionTexture;
                    break;
            }

            if (Guide.IsTrialMode)
            {
                this.type = Globals.WeaponType.RICOCHET;
                this.texture = Globals.extraReflectionTexture;
            }
        }

        public void Update(GameTime gameTime)
        {
            switch (state)
            {
                case ExtraState.Waiting:
                    // Zero marks the timer as unset, so the first Update in this state records the
                    // start time.
                    if (startTime == 0)
                        startTime = gameTime.TotalGameTime.TotalSeconds;
                    if (gameTime.TotalGameTime.TotalSeconds > (startTime + timeToAppear))
                    {
                        state = ExtraState.Appearing;
                        this.appearingStartTime = gameTime.TotalGameTime.TotalSeconds;
                    }
                        break;
                case ExtraState.Appearing:
                    UpdateAppearing(gameTime);
                    break;
                case ExtraState.Active:
                    UpdateActive(gameTime);
                    break;
            }
        }

        private void UpdateAppearing(GameTime gameTime) {
            
            double timePassed = gameTime.TotalGameTime.TotalSeconds - this.appearingStartTime;
            // In the first half, scale rises linearly to 2 (at t = 0.5 s, 4 × 0.5 = 2). In the
            // second half, scale = 1/t falls back from 2 to 1 while rotation sweeps one full turn,
            // 0 to 2π. At exactly half time neither branch runs and the previous frame's values
            // stay.
            if (timePassed < timeToScale / 2)
            {
                this.scale = (float)((4 * timePassed) / timeToScale);
            }
            if(timePassed > timeToScale/2)
            {
                this.scale = (float)(1 / (timePassed / timeToScale));
                this.rotation = (float)(2* Math.PI * (timePassed - (timeToScale / 2)) * 2 / timeToScale);
            }

            if (timePassed > timeToScale)
            {
                this.scale = 1;
                state = ExtraState.Active;
                this.activeStartTime = gameTime.TotalGameTime.TotalSeconds;
            }
        }

        private void UpdateActive(GameTime gameTime) {
            // The fractional second gives a one-second cycle; offset.Z = 20t² − 20t is 0 at t = 0
            // and t = 1 and reaches −5 at t = 0.5, so the pickup hops five units toward negative Z
            // and back.
            double timeInCircle = (gameTime.TotalGameTime.TotalSeconds - activeStartTime) % 1;
            offset.Z = (float)-((-20)*(Math.Pow(timeInCircle,2)) + (20)*(timeInCircle));
            CheckCollision();
        }

        public void CheckCollision()
        {
            // Distance uses the resting position, not the bob offset. The loop does not stop at a
            // hit, so every live ship within 15 units in the same pass receives the weapon.
            foreach (Ship ship in Globals.shipList)
            {
                if (ship.IsAlive())
                {
                    if (Vector3.Distance(ship.Position, this.position) < 15)
                    {
                        this.state = ExtraState.Picked;
                        ship.SetWeapon(type);
                    }
                }
            }
        }

        public void Draw() {
            BasicEffect effect;

            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (Effect current_eff in mesh.Effects)
                {
                    effect = (BasicEffect)current_eff;
                    effect.DiffuseColor = color;
                    effect.World = Matrix.CreateRotationY(this.rotation);
                    effect.World *= Matrix.CreateScale(this.scale);
                    effect.World *= Matrix.CreateTranslation(position+offset);
                    effect.Projection = Globals.cameraProjectionMatrix;
                    effect.View = Globals.cameraViewMatrix;
                }
                mesh.Draw();
            }
        }

        public void NewDraw(SpriteBatch spriteBatch)
        {
            
            Vector2 origin = new Vector2(50, 50);
            Vector2 newPos = new Vector2();
            // World X in about ±293.5 and Z in ±165 map onto the full back-buffer width and
            // height; the bob offset moves only the screen Y.
            newPos.X = ((position.X / 587f) + 0.5f) * Game1.graphics.PreferredBackBufferWidth;
            newPos.Y = (((position.Z + offset.Z) / 330f) + 0.5f) * Game1.graphics.PreferredBackBufferHeight;

            spriteBatch.Draw(texture, newPos, null, Color.White, -rotation, origin, 0.4f*scale, SpriteEffects.None, 0.6f);
            
        }

        public bool ToBeRemoved
        {
            get
            {
                return (state == ExtraState.Picked);
            }
        }
    }
}
