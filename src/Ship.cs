/*
 * A player's craft that steers and accelerates from input, is pushed out of walls, turns to face
 * its heading, fires bullets and loses energy until it shrinks away. Update dispatches on a
 * three-state machine: LIVE runs UpdateLive, DYING runs UpdateDying and DEAD does nothing. The
 * score display is updated in every state. ReduceEnergy moves the ship from LIVE to DYING, and
 * UpdateAppearing, driven by round time from the caller, sets the drop-in scale. NewDraw draws the
 * sprite with its energy bar and score text, while Draw renders the 3D model; both use the same
 * position, rotation and scaling.
 */
namespace Paint_Wars
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Graphics;
    using System;

    class Ship
    {
        Player player;
        Model model;
        Texture2D texture;
        Vector3 color, position = Vector3.Zero;
        Vector2 speed = Vector2.Zero;
        float rotation;
        double lastShotTime;
        BoundingSphere boundingSphere;
        EnergyBar energyBar;
        float energy;

        Globals.WeaponType weapon;

        ScoreDisplay scoreDisplay;

        double timeBetweenBullets;

        /// <summary>
        /// Ship state
        /// </summary>
        enum StateEnum {
            LIVE,
            DYING,
            DEAD,
        }

        StateEnum state;

        // the scaling used for the draw call
        private float scaling = 1.0f;
        private float layerDepth = 0.6f;

        public Ship(Player player, Vector3 color, Vector3 position)
        {
            this.model = Globals.shipModel;
            this.texture = Globals.shipTexture;
            // The first mesh's bounding sphere supplies the radius for wall push-outs and, scaled
            // down, for CollisionSphere; its centre is moved to the ship each live update.
            this.boundingSphere = this.model.Meshes[0].BoundingSphere;
            // The bar's second argument steps by 9 per controller index, e.g. 30 for the first
            // controller and 39 for the second.
            this.energyBar = new EnergyBar(new Color(color), 30 + (int)player.Controller * 9);
            this.scoreDisplay = new ScoreDisplay(color);
            this.timeBetweenBullets = Globals.timeBetweenBullets;
            Init(player, color, position);
        }
         
        /// <summary>
        /// Resets only the player, colour, position, energy and state; speed, rotation, weapon,
        /// scaling and fire timing carry over from any earlier use of this object.
        /// </summary>
        public void Init(Player player, Vector3 color, Vector3 position)
        {
            this.player = player;
            this.color = color;
            this.position = position;
            this.energy = 100;
            this.state = StateEnum.LIVE;
        }

        public void Update(GameTime gameTime)
        {
            switch (state)
            {
                case StateEnum.LIVE:
                    UpdateLive(gameTime);
                    break;
                case StateEnum.DYING:
                    UpdateDying(gameTime);
                    break;
            }

            // Runs even while dying or dead, so a score shown at death still fades.
            scoreDisplay.Update(gameTime);
        }

        public void UpdateLive(GameTime gameTime)
        {
            GameStateManagement.NeutralInput input = Game1.inputState.GetInput(this.player, this.position);

            // Acceleration is per millisecond; MovementDirection.Y is subtracted, so a positive Y
            // drives the ship toward negative Z, which NewDraw places higher on screen.
            speed.X += input.MovementDirection.X
                * gameTime.ElapsedGameTime.Milliseconds * Globals.shipAcceleration;
            speed.Y -= input.MovementDirection.Y
                * gameTime.ElapsedGameTime.Milliseconds * Globals.shipAcceleration;

            // A unit copy taken before the speed cap, used only for the braking step below.
            Vector2 normalizedSpeed = speed;
            normalizedSpeed.Normalize();
            // The top speed scales with stick deflection, so a half-pushed stick caps the craft at
            // half of maxShipSpeed. A released stick sets no cap; the craft brakes below instead.
            if (input.MovementDirection.Length() > 0 && speed.Length() > (input.MovementDirection.Length() * Globals.maxShipSpeed))
            {
                speed.Normalize();
                speed = speed * input.MovementDirection.Length() * Globals.maxShipSpeed;
            }

            if (input.MovementDirection.X == 0 && input.MovementDirection.Y == 0)
            {
                // Below one frame's braking the speed is snapped to zero so braking cannot
                // overshoot and reverse direction.
                if (speed.Length() > Globals.shipDeceleration * gameTime.ElapsedGameTime.Milliseconds)
                    speed -= normalizedSpeed * Globals.shipDeceleration * gameTime.ElapsedGameTime.Milliseconds;
                else
                {
                    speed.X = 0;
                    speed.Y = 0;
                }
            }

            // Speed is in world units per second: at speed.X = 100 and a 16 ms frame, X grows by
            // 1.6.
            position.X += speed.X * 0.001f * gameTime.ElapsedGameTime.Milliseconds;
            position.Z += speed.Y * 0.001f * gameTime.ElapsedGameTime.Milliseconds;

            this.boundingSphere.Center = position;
            foreach (Wall wall in Globals.wallList)
            {
                this.CheckCollisionWithWall(wall);        
            }

            Rotate(gameTime);

            if (input.WantsToFire)
            {
                // Times are in milliseconds; SetWeapon changes timeBetweenBullets, so a FAST
                // pickup shortens this gap.
                if (gameTime.TotalGameTime.TotalMilliseconds > lastShotTime + timeBetweenBullets)
                {
                    Bullet b = new Bullet(this, color, position, input, this.weapon);
                    Globals.bulletList.Add(b);
                    lastShotTime = gameTime.TotalGameTime.TotalMilliseconds;
                    Cue gunShot = Globals.soundBank.GetCue("button-20");
                    AudioEmitter emitter = new AudioEmitter();
                    emitter.Position = position;
                    gunShot.Apply3D(Globals.listener, emitter);
                    // Volume in the cue's variable scale: sfxVolume 0 gives −45, and each step
                    // adds 5.1, e.g. 5 gives −19.5.
                    gunShot.SetVariable("Volume", -45 + (Globals.sfxVolume * 5.1f));
                    gunShot.Play();
                }
            }
        }

        private void Rotate(GameTime gameTime)
        {
            // A nearly still ship keeps its last facing.
            if (speed.Length() < 0.1f)
                return;

            // Substituting 0.001 for zero avoids dividing by zero when moving purely along X.
            float shipDirectionY = speed.Y;
            if (shipDirectionY == 0)
                shipDirectionY = 0.001f;

            double angle;
            // Atan only covers ±π/2, so when speed.Y ≥ 0, π is added to reach the opposite half:
            // (0, −1) gives 0, (0, 1) gives π, (1, −1) gives −π/4.
            if (speed.Y < 0)
                angle = Math.Atan(speed.X / shipDirectionY);
            else
                angle = Math.Atan(speed.X / shipDirectionY) + Math.PI;

            
            float anglez = MathHelper.WrapAngle((float)angle);

            // The turn rate is 0.01 rad per ms, or 10 rad per second.
            float deltaAngle = 0.01f * gameTime.ElapsedGameTime.Milliseconds;
            float diffRotation = anglez - rotation;
            // Turn positive when the target is up to π ahead, or when the raw difference is below
            // −π, which after wrapping is also a short positive turn; otherwise turn negative.
            if ((diffRotation > 0 && diffRotation < MathHelper.Pi) || (diffRotation < -MathHelper.Pi))
            {
                rotation += deltaAngle;

                // If rotation and target share a sign and the step overshot the target, snap to
                // it.
                if ((rotation < 0 && anglez < 0 || rotation > 0 && anglez > 0) && rotation > anglez)
                    rotation = anglez;
            }
            else
            {
                rotation -= deltaAngle;

                if ((rotation < 0 && anglez < 0 || rotation > 0 && anglez > 0) && rotation < anglez)
                    rotation = anglez;
            }

            // Within one step of the target, snap exactly so the ship does not oscillate around
            // it.
            if (Math.Abs(diffRotation) < deltaAngle)
            {
                rotation = anglez;
            }

            // Keeps rotation in −π..π so the difference tests above stay valid next frame.
            rotation = MathHelper.WrapAngle(rotation);
        }

        private void CheckCollisionWithWall(Wall wall)
        {
            // A horizontal wall spans X from StartPoint to EndPoint at a fixed Z. A ship inside
            // that span and within one radius of the line is pushed to radius + 1 on its own side,
            // and lying exactly on the line counts as the lower-Z side. Outside the span the ends
            // act as round caps: the ship is pushed radially to exactly one radius from
            // StartPoint, or else from EndPoint. The vertical branch is the same with X and Z
            // swapped.
            if (wall.IsHorizontal)
            {
                // The strict comparisons assume StartPoint has the lower coordinate, which holds
                // for the positive lengths Wall adds.
                if (position.X > wall.StartPoint.X && position.X < wall.EndPoint.X)
                {
                    if (position.Z > wall.StartPoint.Z - this.boundingSphere.Radius
                        && position.Z < wall.StartPoint.Z + this.boundingSphere.Radius)
                    {
                        if (position.Z <= wall.StartPoint.Z)
                            this.position.Z = wall.StartPoint.Z - this.boundingSphere.Radius - 1;
                        else
                            this.position.Z = wall.StartPoint.Z + this.boundingSphere.Radius + 1;
                    }
                }
                else
                {
                    if (Vector3.Distance(position, wall.StartPoint) < this.boundingSphere.Radius)
                    {
                        Vector3 positionRelactiveToWall = position - wall.StartPoint;
                        positionRelactiveToWall.Normalize();
                        positionRelactiveToWall *= boundingSphere.Radius;
                        this.position = wall.StartPoint + positionRelactiveToWall;
                    }
                    else if (Vector3.Distance(position, wall.EndPoint) < this.boundingSphere.Radius)
                    {
                        Vector3 positionRelactiveToWall = position - wall.EndPoint;
                        positionRelactiveToWall.Normalize();
                        positionRelactiveToWall *= boundingSphere.Radius;
                        this.position = wall.EndPoint + positionRelactiveToWall;
                    }
                }
            }
            else
            {
                if (position.Z > wall.StartPoint.Z && position.Z < wall.EndPoint.Z)
                {
                    if (position.X > wall.StartPoint.X - this.boundingSphere.Radius
                        && position.X < wall.StartPoint.X + this.boundingSphere.Radius)
                    {
                        if (position.X <= wall.StartPoint.X)
                            this.position.X = wall.StartPoint.X - this.boundingSphere.Radius - 1;
                        else
                            this.position.X = wall.StartPoint.X + this.boundingSphere.Radius + 1;
                    }
                }
                else
                {
                    if (Vector3.Distance(position, wall.StartPoint) < this.boundingSphere.Radius)
                    {
                        Vector3 positionRelactiveToWall = position - wall.StartPoint;
                        positionRelactiveToWall.Normalize();
                        positionRelactiveToWall *= boundingSphere.Radius;
                        this.position = wall.StartPoint + positionRelactiveToWall;
                    }
                    else if (Vector3.Distance(position, wall.EndPoint) < this.boundingSphere.Radius)
                    {
                        Vector3 positionRelactiveToWall = position - wall.EndPoint;
                        positionRelactiveToWall.Normalize();
                        positionRelactiveToWall *= boundingSphere.Radius;
                        this.position = wall.EndPoint + positionRelactiveToWall;
                    }
                }
            }
            
        }

        private void UpdateDying(GameTime gameTime) {

            // Shrinks by 0.5 per second: from 1.0 it reaches 0.1 after 1.8 s.
            this.scaling -= (gameTime.ElapsedGameTime.Milliseconds * 0.0005f);

            if(scaling <= 0.1f) {
                this.state = StateEnum.DEAD;
                // X = −10000 maps far outside the back buffer in NewDraw, so the sprite leaves the
                // screen.
                this.position.X = -10000;
            }
        }

        public void UpdateAppearing(double timeInRound)
        {
            // Each player drops in half a second after the previous one. For PlayerNo 0, t = 0
            // gives 16, which is hidden as scale 0; it first shows at 15 near t = 0.033 and
            // shrinks to 1 at t = 0.5. PlayerNo 1 lands at t = 1.0.
            this.scaling = (float)((1 + ((0.5 * (PlayerNo+1)) - timeInRound) * 30));
             
            if (scaling < 1.0f)
            {
                // Once landed, the sprite moves to layer depth 0.8 and stays there; nothing here
                // resets it to 0.6.
                this.layerDepth = 0.8f;
                this.scaling = 1.0f;
            }
            if (scaling > 15)
            {
                
                this.scaling = 0;
            }
            
        }

        public void Draw(GraphicsDevice graphicsDevice)
        {
            BasicEffect effect;

            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (Effect current_eff in mesh.Effects)
                {
                    effect = (BasicEffect)current_eff;
                    effect.DiffuseColor = color;
                    effect.World = Matrix.Multiply(Matrix.CreateRotationY(rotation),
                            Matrix.Multiply(Matrix.CreateScale(scaling),
                            Matrix.CreateTranslation(position)));
                    effect.Projection = Globals.cameraProjectionMatrix;
                    effect.View = Globals.cameraViewMatrix;
                }

                mesh.Draw();
            }
        }

        public void NewDraw(SpriteBatch spriteBatch)
        {
            
            Vector2 origin = new Vector2(175, 175);
            Vector2 newPos = new Vector2();
            // Same world-to-screen mapping as the other sprites: X/587 and Z/330, offset by half
            // and multiplied by the back-buffer size.
            newPos.X = ((position.X / 587f) + 0.5f) * Game1.graphics.PreferredBackBufferWidth;
            newPos.Y = ((position.Z / 330f) + 0.5f) * Game1.graphics.PreferredBackBufferHeight;

            Color c = new Color(color.X, color.Y, color.Z);
            
            spriteBatch.Draw(texture, newPos, null, c, -rotation, origin, 0.13f*scaling, SpriteEffects.None, this.layerDepth);

            energyBar.Draw(spriteBatch, energy, position.X);
            scoreDisplay.Draw(position, spriteBatch);
        }

        /// <summary>
        /// Returns true when this hit leaves energy at or below zero. It does not check the state,
        /// so further hits on a dying ship also return true and replay the sound.
        /// </summary>
        public bool ReduceEnergy(float amount)
        {
            this.energy -= amount;
            if (energy <= 0)
            {
                this.state = StateEnum.DYING;
                Cue crashing = Globals.soundBank.GetCue("paper-rip-1");
                AudioEmitter emitter = new AudioEmitter();
                emitter.Position = position;
                crashing.Apply3D(Globals.listener, emitter);
                crashing.SetVariable("Volume", -45 + (Globals.sfxVolume * 5.1f));
                crashing.Play();
                return true;
            }
            return false;
        }

        public void SetWeapon(Globals.WeaponType weapon)
        {
            this.weapon = weapon;
            // FAST fires at 60% of the base gap, e.g. 200 ms becomes 120 ms; any other weapon
            // restores the base gap.
            if (weapon == Globals.WeaponType.FAST)
                this.timeBetweenBullets = Globals.timeBetweenBullets * 0.6;
            else
                this.timeBetweenBullets = Globals.timeBetweenBullets;
        }

        public void setScoreDisplay(GameTime gameTime, string text)
        {
            this.scoreDisplay.setScore(gameTime, text);
        }

        public Vector3 Position
        {
            get
            {
                return position;
            }
        }

        public BoundingSphere CollisionSphere
        {
            get
            {
                // A sphere at 60% of the radius used for wall collisions.
                BoundingSphere result = new BoundingSphere(position, boundingSphere.Radius*0.6f);
                return result;
            }

        }

        public PlayerIndex PlayerController
        {
            get
            {
                return player.Controller;
            }
        }

        public int PlayerNo
        {
            get
            {
                return player.Index;
            }
        }

        /// <summary>
        /// DYING counts as neither alive nor dead.
        /// </summary>
        public bool IsAlive()
        {
            if (this.state == StateEnum.LIVE)
                return true;
            else
                return false;
        }

        public bool IsDead()
        {
            if (this.state == StateEnum.DEAD)
                return true;
            else
                return false;
        }
    }
}
