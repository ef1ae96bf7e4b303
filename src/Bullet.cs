/*
 * Models one shot fired by a ship as it moves across the X/Z ground plane, hitting walls and
 * opposing ships. The constructor turns the fire stick direction into a fixed-length velocity.
 * Update moves the shot, tests the segment it just travelled against every wall in
 * Globals.wallList, and only if no wall was crossed casts a ray back along that move to find ship
 * hits, skipping ships hidden behind a wall. Bombs skip all of this: they fly, swell and shrink
 * along a parabola, then burst once and damage every opposing ship nearby. Hits and expiry only
 * set MarkedForDeath for the owning code to read, and the shot can be drawn either as a 3D model
 * or as a 2D sprite placed on the back buffer.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Paint_Wars
{
    class Bullet
    {
        private Ship firingShip;
        /// <summary>
        /// Read only by Draw; NewDraw uses texture instead.
        /// </summary>
        private Model model = Globals.bulletModel;
        private Texture2D texture;
        private Vector3 color = Vector3.Zero;
        private Vector3 position = Vector3.Zero;
        private Vector3 speed = Vector3.Zero;
        private float rotation;
        private Vector2 origin = Vector2.Zero;
        /// <summary>
        /// Sprite scale; for bombs the parabola in UpdateBomb also starts at exactly 0.085 when
        /// passedTime is 0, and falling back below it triggers the burst.
        /// </summary>
        private float scale = 0.085f;
        private float layerDepth = 0.9f;
        private float alpha = 0.6f;

        private Globals.WeaponType weaponType;
        /// <summary>
        /// Set only by Die and read through MarkedForDeath; nothing in this class clears it.
        /// </summary>
        private bool markedForDeath;
        /// <summary>
        /// Seconds since firing, accumulated only by UpdateBomb.
        /// </summary>
        private float passedTime;
        /// <summary>
        /// Wall bounces left: 1 for RICOCHET, otherwise 0, so the first wall crossed ends the shot.
        /// </summary>
        private int ricochet;
        /// <summary>
        /// Raw stick tilt at firing, kept before normalizing; it scales only bomb flight speed, so
        /// a half-tilted stick throws a bomb half as fast.
        /// </summary>
        private float fireStickDistance;
        /// <summary>
        /// Per-frame result of the wall checks; it is reset at the start of CheckCollisionWithWalls
        /// and blocks ship hits in a frame where a wall was crossed.
        /// </summary>
        private bool hasHitWall;

        private enum BulletState { Flying, Dying, Dead };
        /// <summary>
        /// Flying until a bomb bursts, then Dying, which makes NewDraw apply alpha.
        /// </summary>
        private BulletState state;

        public Bullet(Ship firingShip, Vector3 color, Vector3 position, GameStateManagement.NeutralInput input, Globals.WeaponType weaponType)
        {
            this.firingShip = firingShip;
            this.color = color;
            this.position = position;
            this.weaponType = weaponType;

            // Sprite pivot in texture pixels; bombs move its Y to 130 below.
            origin = new Vector2(130, 165);
            texture = Globals.bulletTexture;

            if (weaponType == Globals.WeaponType.RICOCHET)
            {
                ricochet = 1;
            }
            else if (weaponType == Globals.WeaponType.BOMB)
            {
                layerDepth = 0.6f;
                texture = Globals.bombTexture;
                origin.Y = 130;
            }


            this.state = BulletState.Flying;

            // Stick X maps to world X and stick up maps to world -Z; normalizing and then scaling
            // gives every shot the speed Globals.bulletSpeed whatever the tilt, so FireDirection
            // must be nonzero because normalizing a zero vector divides by its zero length.
            speed.X = input.FireDirection.X;
            speed.Z = -input.FireDirection.Y;
            speed.Normalize();
            speed = speed * Globals.bulletSpeed;

            // Atan2(-Z, X) is the heading measured counterclockwise from screen-right, and
            // subtracting PiOver2 makes 0 mean straight up-screen; firing right gives -π/2, and
            // firing up (speed.Z negative) gives π/2 - π/2 = 0.
            rotation = (float)Math.Atan2(-speed.Z, speed.X) - MathHelper.PiOver2;
            if (weaponType == Globals.WeaponType.BOMB)
            {
                // Bombs get a random extra spin of 0 to about π, which only affects how they look
                // since UpdateBomb keeps spinning them.
                rotation += (float)Globals.random.NextDouble() * 3.14f;
            }

            this.fireStickDistance = input.FireDirection.Length();
        }

        public void Update(GameTime gameTime)
        {
            // Bombs bypass wall and ray checks, so they pass over walls.
            if (weaponType == Globals.WeaponType.BOMB)
            {
                UpdateBomb(gameTime);
                return;
            }

            Vector3 oldPosition = position;
            // Speed is in units per second: speed × 0.001 × the integer millisecond part of the
            // frame time, so a 16 ms frame moves 0.016 × speed.
            position = position + speed * 0.001f * gameTime.ElapsedGameTime.Milliseconds;

            // Collision with walls
            CheckCollisionWithWalls(oldPosition);

            // Collision with ships
            if (hasHitWall == false)
            {
                // The ray starts at the new position and points back toward the old one; a ship
                // counts as hit when the ray meets its sphere less than one radius from the new
                // position.
                Ray ray = new Ray(position, Vector3.Normalize(oldPosition - position));

                foreach (Ship ship in Globals.shipList)
                {
                    // Skips the firing ship's own player number and ships that are not alive.
                    if (this.firingShip.PlayerNo != ship.PlayerNo && ship.IsAlive())
                    {
                        BoundingSphere boundingSphere = ship.CollisionSphere;
                        float? distance = ray.Intersects(boundingSphere);
                        if (distance != null && distance < boundingSphere.Radius)
                        {
                            // The ray test ignores walls, so a second test checks the line from
                            // the bullet to the ship's centre before any damage is applied.
                            if (CheckIfShipOnOtherWallSideAll(ship.Position) == false)
                            {
                                // For normal shots this calls Die, but the loop keeps going, so
                                // overlapping ships can all be hit in the same frame.
                                ReactToCollision(gameTime, ship);
                            }
                        }
                    }
                }
            }
        }

        private void UpdateBomb(GameTime gameTime)
        {
            passedTime += (float)gameTime.ElapsedGameTime.TotalSeconds;

            // This reads the scale set in the previous frame. s(t) = -0.966t² + 0.466t + 0.085
            // peaks near t ≈ 0.24 s at about 0.141 and drops below 0.085 after t ≈ 0.48 s, so the
            // burst happens then. Jumping to 0.35 and switching to Dying stops the parabola, so
            // the burst fires only once.
            if (scale < 0.0850f)
            {
                scale = 0.35f;
                state = BulletState.Dying;
                // Burst damage reaches every living opposing ship whose centre is within 25 units,
                // with no wall test.
                foreach (Ship ship in Globals.shipList)
                {
                    if (this.firingShip.PlayerNo != ship.PlayerNo && ship.IsAlive())
                    {
                        float radius = (ship.Position - this.position).Length();
                        if (radius < 25f)
                        {
                            ReactToCollision(gameTime, ship);
                        }
                    }
                }
            }

            if (state == BulletState.Flying)
            {
                // Bomb speed is bullet speed × stick tilt × 1.3, so a full tilt travels 1.3 times
                // as fast as a bullet and a half tilt 0.65 times as fast.
                position = position + speed * 0.001f * gameTime.ElapsedGameTime.Milliseconds * fireStickDistance * 1.3f;
                // Spins at 0.02 rad per millisecond, i.e. 20 rad per second.
                rotation += 0.02f * gameTime.ElapsedGameTime.Milliseconds;
                scale = -0.966f * passedTime * passedTime + 0.466f * passedTime + 0.085f;
            }
            else
            {
                // Fades from 0.6 at one unit per second after the burst, so it reaches 0 about 0.6
                // s later.
                alpha -= (float)gameTime.ElapsedGameTime.TotalSeconds;
            }

            // Expires 2 s after firing, whatever its state, well after the burst at about 0.48 s.
            if (passedTime > 2.0f)
            {
                Die();
            }
        }



        /// <summary>
        /// Applies one hit to ship: drains energy, updates score, adds the kill bonus, plays a
        /// positioned sound and rumbles the struck ship's controller.
        /// </summary>
        private void ReactToCollision(GameTime gameTime, Ship ship)
        {
            bool killed;

            if (weaponType == Globals.WeaponType.BOMB)
            {
                // ReduceEnergy's result is used as "this hit killed the ship".
                killed = ship.ReduceEnergy(Globals.energyDrainBombShot);
                Globals.score.Bomb(firingShip.PlayerNo);
            }
            else
            {
                killed = ship.ReduceEnergy(Globals.energyDrainNormalShot);
                Globals.score.Hit(firingShip.PlayerNo);
            }

            if (killed)
            {
                // Kill returns the points awarded, and they are shown above the firing ship.
                int points = Globals.score.Kill(firingShip.PlayerNo, ship.PlayerNo);
                firingShip.setScoreDisplay(gameTime, "Kill +" + points);
            }

            // Bombs stay alive after hitting so they can finish their fade; normal shots end on
            // their first hit.
            if (weaponType != Globals.WeaponType.BOMB)
                Die();

            // Play hit sound
            Cue cT = Globals.soundBank.GetCue("button-21");
            AudioEmitter emitter = new AudioEmitter();
            emitter.Position = position;
            cT.Apply3D(Globals.listener, emitter);
            // Maps sfxVolume linearly: 0 gives -45 and 5 gives -19.5.
            cT.SetVariable("Volume", -45.0f + Globals.sfxVolume * 5.1f);
            cT.Play();

            Game1.inputManager.AddVibration(gameTime, ship.PlayerController, 200, 0.2f, 0.2f);
        }

        /// <summary>
        /// Collision with walls - to kill or ricochet
        /// </summary>
        private void CheckCollisionWithWalls(Vector3 oldPosition)
        {
            // Cleared each frame so that only this frame's crossings block ship hits.
            hasHitWall = false;

            // Variables for line used to check collision
            // 1. Point - leftPos, 2. Point - rightPos
            // leftPos = position or oldPosition if it's left of the other
            Vector3 rightPos;    // point of the line that is on the right side, or the bottom
            Vector3 leftPos;    // point of the line that is on the left side, or the top
            // Orders the two ends by X so that leftPos is the end with the smaller X, which the
            // intersection formulas in CheckCollisionWithLine measure from.
            if (position.X <= oldPosition.X)
            {
                leftPos = position;
                rightPos = oldPosition;
            }
            else
            {
                leftPos = oldPosition;
                rightPos = position;
            }

            Vector3 direction = rightPos - leftPos;     // direction of the bullet in a straight line
            // Moving from (0,0) to (10,5) gives slope 0.5; a move with no X change gives an
            // infinite slope, which still yields x = leftPos.X on horizontal faces, while the
            // strict X test in vertical-face checks can never pass.
            float slope = direction.Z / direction.X;    // k in (y = kx + n), where n = 0

            // Each wall is treated as a rectangle 5 units thick: two long faces offset by ±2.5 and
            // two end caps. After a bounce resets position to oldPosition, the strict crossing
            // tests in all later calls fail, so there is at most one bounce per frame.
            foreach (Wall wall in Globals.wallList)
            {
                // Two collision checks per wall (in reality 4)
                if (wall.IsHorizontal)
                {
                    CheckCollisionWithLine(wall.StartPoint.X, wall.EndPoint.X, wall.StartPoint.Z - 2.5f, true, oldPosition, leftPos, slope, true);
                    CheckCollisionWithLine(wall.StartPoint.X, wall.EndPoint.X, wall.StartPoint.Z + 2.5f, true, oldPosition, leftPos, slope, true);
                    CheckCollisionWithLine(wall.StartPoint.Z - 2.5f, wall.StartPoint.Z + 2.5f, wall.StartPoint.X, false, oldPosition, leftPos, slope, true);
                    CheckCollisionWithLine(wall.EndPoint.Z - 2.5f, wall.EndPoint.Z + 2.5f, wall.EndPoint.X, false, oldPosition, leftPos, slope, true);
                }
                else
                {
                    CheckCollisionWithLine(wall.StartPoint.Z, wall.EndPoint.Z, wall.StartPoint.X - 2.5f, false, oldPosition, leftPos, slope, true);
                    CheckCollisionWithLine(wall.StartPoint.Z, wall.EndPoint.Z, wall.StartPoint.X + 2.5f, false, oldPosition, leftPos, slope, true);
                    CheckCollisionWithLine(wall.StartPoint.X - 2.5f, wall.StartPoint.X + 2.5f, wall.StartPoint.Z, true, oldPosition, leftPos, slope, true);
                    CheckCollisionWithLine(wall.EndPoint.X - 2.5f, wall.EndPoint.X + 2.5f, wall.EndPoint.Z, true, oldPosition, leftPos, slope, true);
                }
            }
        }

        /// <summary>
        /// Used to check if a line is between a straight line series of points, GIVEN THAT THE LINE IS VERTICAL OR HORIZONTAL.
        /// </summary>
        /// <param name="start">Start of series</param>
        /// <param name="end">End of series</param>
        /// <param name="line">Line is either X or Z</param>
        /// <param name="isHorizontal">True if the horizontal is on the X-axis; False if vertival is on the Z-axis</param>
        /// <param name="oldPosition">Old position of the point</param>
        /// <param name="leftPos">Points to the left of the old position</param>
        /// <param name="slope">The slope should it be a straight line</param>
        /// <param name="toDieIfWall">Is a wall - should react to the wall</param>
        /// <returns></returns>
        private bool CheckCollisionWithLine(float start, float end, float line, bool isHorizontal, Vector3 oldPosition,
            Vector3 leftPos, float slope, bool toDieIfWall)
        {

            // Horizontal means the face is the line Z = line covering X from start to end;
            // otherwise it is X = line covering Z from start to end.
            if (isHorizontal)
            {
                // The move crosses the face only if line lies strictly between the old and new Z,
                // so ending exactly on it does not count.
                if (((line > position.Z && line < oldPosition.Z) || (line < position.Z && line > oldPosition.Z)))
                {
                    float x = (leftPos.X + (line - leftPos.Z) / slope);
                    if ((x > start && x < end))
                    {
                        // Bounces off a Z face by flipping speed.Z, turning (3,0,4) into (3,0,-4).
                        // Position goes back to where the bullet was before this move so it does
                        // not end up past the wall, and the rotation is recomputed.
                        if (toDieIfWall && ricochet > 0)
                        {
                            speed.Z = -speed.Z;
                            position = oldPosition;
                            rotation = (float)Math.Atan2(-speed.Z, speed.X) - MathHelper.PiOver2;
                            ricochet--;
                        }
                        else if (toDieIfWall)
                        {
                            // Reached when there are no bounces left; in query mode (toDieIfWall
                            // false) the bullet is left alone and only the crossing is reported.
                            Die();
                        }
                        // Set in query mode too; the next frame's CheckCollisionWithWalls clears
                        // it.
                        hasHitWall = true;
                        return true;
                    }
                }
            }
            else
            {
                if (((line > position.X && line < oldPosition.X) || (line < position.X && line > oldPosition.X)))
                {
                    float z = (leftPos.Z + slope * (line - leftPos.X));
                    if ((z > start && z < end))
                    {
                        if (toDieIfWall && ricochet > 0)
                        {
                            // Bounces off an X face by flipping speed.X.
                            speed.X = -speed.X;
                            position = oldPosition;
                            rotation = (float)Math.Atan2(-speed.Z, speed.X) - MathHelper.PiOver2;
                            ricochet--;
                        }
                        else if (toDieIfWall)
                        {
                            Die();
                        }
                        hasHitWall = true;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Used to check if the ship is hit by the bullet. Considers wether the bullet is ricocheted or not.
        /// </summary>
        /// <param name="shipPosition">Passed ship</param>
        /// <returns>Returns true if the ship is on the other side of a wall, so the shot must not hit it</returns>
        private bool CheckIfShipOnOtherWallSideAll(Vector3 shipPosition)
        {
            // This reuses CheckCollisionWithLine with toDieIfWall set to false, so it only tests
            // and neither kills nor bounces the bullet.
            bool returnValue = false;
            // Builds the segment from the bullet's current position to the ship's centre, ordered
            // by X in the same way as the wall check.
            Vector3 leftPos;
            Vector3 rightPos;
            if (position.X <= shipPosition.X)
            {
                leftPos = position;
                rightPos = shipPosition;
            }
            else
            {
                leftPos = shipPosition;
                rightPos = position;
            }
            // This local speed holds only the segment direction; the field of the same name keeps
            // its value.
            Vector3 speed = rightPos - leftPos;
            float slope = speed.Z / speed.X;

            foreach (Wall wall in Globals.wallList)
            {
                if (wall.IsHorizontal)
                {
                    // Passing shipPosition as oldPosition makes each crossing test cover
                    // bullet-to-ship, and any face crossed by that line marks the ship as hidden.
                    if (CheckCollisionWithLine(wall.StartPoint.X, wall.EndPoint.X, wall.StartPoint.Z - 2.5f, true, shipPosition, leftPos, slope, false))
                    {
                        returnValue = true;
                    }
                    if (CheckCollisionWithLine(wall.StartPoint.X, wall.EndPoint.X, wall.StartPoint.Z + 2.5f, true, shipPosition, leftPos, slope, false))
                    {
                        returnValue = true;
                    }
                    if (CheckCollisionWithLine(wall.StartPoint.Z - 2.5f, wall.StartPoint.Z + 2.5f, wall.StartPoint.X, false, shipPosition, leftPos, slope, false))
                    {
                        returnValue = true;
                    }
                    if (CheckCollisionWithLine(wall.EndPoint.Z - 2.5f, wall.EndPoint.Z + 2.5f, wall.EndPoint.X, false, shipPosition, leftPos, slope, false))
                    {
                        returnValue = true;
                    }
                }
                else
                {
                    if (CheckCollisionWithLine(wall.StartPoint.Z, wall.EndPoint.Z, wall.StartPoint.X - 2.5f, false, shipPosition, leftPos, slope, false))
                    {
                        returnValue = true;
                    }
                    if (CheckCollisionWithLine(wall.StartPoint.Z, wall.EndPoint.Z, wall.StartPoint.X + 2.5f, false, shipPosition, leftPos, slope, false))
                    {
                        returnValue = true;
                    }
                    if (CheckCollisionWithLine(wall.StartPoint.X - 2.5f, wall.StartPoint.X + 2.5f, wall.StartPoint.Z, true, shipPosition, leftPos, slope, false))
                    {
                        returnValue = true;
                    }
                    if (CheckCollisionWithLine(wall.EndPoint.X - 2.5f, wall.EndPoint.X + 2.5f, wall.EndPoint.Z, true, shipPosition, leftPos, slope, false))
                    {
                        returnValue = true;
                    }
                }
            }
            // All walls are checked before returning, with no early exit.
            return returnValue;

        }

        /// <summary>
        /// Only flags the bullet; any removal is left to whatever reads MarkedForDeath.
        /// </summary>
        private void Die()
        {
            markedForDeath = true;
        }

        public void Draw()
        {
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (Effect currentEffect in mesh.Effects)
                {
                    // The cast requires every effect on the bullet model to be a BasicEffect; any
                    // other type throws InvalidCastException.
                    BasicEffect effect = (BasicEffect)currentEffect;
                    // Use shipColor to paint it
                    effect.DiffuseColor = color;

                    // Position and rotation
                    effect.World = Matrix.CreateRotationY(this.rotation);
                    // Rotation comes first and translation second, so the model spins about its
                    // own origin before being moved to position.
                    effect.World = effect.World * Matrix.CreateTranslation(this.position);

                    // Copy the camera's view and projection matrices
                    // over so that the model is drawn from the camera's
                    // location
                    effect.Projection = Globals.cameraProjectionMatrix;
                    effect.View = Globals.cameraViewMatrix;
                }
                mesh.Draw();
            }
        }

        public void NewDraw(SpriteBatch spriteBatch)
        {
            Vector2 position = new Vector2();
            // World coordinates are centred on the screen: X/587 + 0.5 is the fraction of the back
            // buffer width, so X = 0 lands in the middle, and X = 100 on a 1280-wide buffer lands
            // at about 858. Z/330 maps onto the height the same way.
            position.X = (this.position.X / 587f + 0.5f) * Game1.graphics.PreferredBackBufferWidth;
            position.Y = (this.position.Z / 330f + 0.5f) * Game1.graphics.PreferredBackBufferHeight;

            Color tmpColor;
            // Alpha is used only during a bomb's fade; at all other times the sprite is drawn
            // opaque.
            if (state == BulletState.Dying)
                tmpColor = new Color(color.X, color.Y, color.Z, alpha);
            else
                tmpColor = new Color(color.X, color.Y, color.Z);

            // Negated because rotation is counterclockwise while positive SpriteBatch angles turn
            // clockwise on a Y-down screen; firing right (rotation -π/2) is drawn as a quarter
            // turn clockwise.
            spriteBatch.Draw(texture, position, null, tmpColor, -rotation, origin, scale, SpriteEffects.None, layerDepth);
        }

        public bool MarkedForDeath
        {
            get
            {
                return markedForDeath;
            }
        }
    }
}
