#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Paint_Wars;

#endregion

namespace GameStateManagement
{
    /// <summary>
    /// Helper for reading input from keyboard and gamepad. This class tracks both
    /// the current and previous state of both input devices, and implements query
    /// properties for high level input actions such as "move up through the menu"
    /// or "pause the game".
    /// </summary>
    public class InputState
    {
        #region Fields
        
        /// <summary>
        /// One entry per PlayerIndex value. The arrays are indexed by casting PlayerIndex to int,
        /// so this must stay 4.
        /// </summary>
        public const int MaxInputs = 4;

        KeyboardState[] currentKeyboardStates;
        GamePadState[] currentGamePadStates;

        KeyboardState[] lastKeyboardStates;
        GamePadState[] lastGamePadStates;

        #endregion
        

        /// <summary>
        /// Constructs a new input state.
        /// </summary>
        public InputState()
        {
            currentKeyboardStates = new KeyboardState[MaxInputs];
            currentGamePadStates = new GamePadState[MaxInputs];

            lastKeyboardStates = new KeyboardState[MaxInputs];
            lastGamePadStates = new GamePadState[MaxInputs];
        }

        public bool MenuUp
        {
            get
            {
                return IsNewKeyPress(Keys.Up) ||
                       IsNewButtonPress(Buttons.DPadUp) ||
                       IsNewButtonPress(Buttons.LeftThumbstickUp);
            }
        }
        
        /// <summary>
        /// Checks for a "menu down" input action from any player.
        /// </summary>
        public bool MenuDown
        {
            get
            {
                return IsNewKeyPress(Keys.Down) ||
                       IsNewButtonPress(Buttons.DPadDown) ||
                       IsNewButtonPress(Buttons.LeftThumbstickDown);
            }
        }
        
        /// <summary>
        /// Checks for a "menu select" input action.
        /// </summary>
        public bool MenuSelect
        {
            get
            {
                return IsNewKeyPress(Keys.Space) ||
                       IsNewKeyPress(Keys.Enter) ||
                       IsNewButtonPress(Buttons.A) ||
                       IsNewButtonPress(Buttons.Start);
            }
        }


        /// <summary>
        /// Checks for a "menu cancel" input action.
        /// </summary>
        public bool MenuCancel
        {
            get
            {
                return IsNewKeyPress(Keys.Escape) ||
                       IsNewButtonPress(Buttons.B) ||
                       IsNewButtonPress(Buttons.Back);
            }
        }

        
        /// <summary>
        /// Checks for a "pause the game" input action from any player.
        /// </summary>
        public bool PauseGame
        {
            get
            {
                return IsNewKeyPress(Keys.Escape) ||
                       IsNewButtonPress(Buttons.Back) ||
                       IsNewButtonPress(Buttons.Start);
            }
        }

        public KeyboardState[] GetCurrentKeyboardStates()
        {
            return currentKeyboardStates;
        }

        public GamePadState[] GetCurrentGamePadStates()
        {
            return currentGamePadStates;
        }

        public KeyboardState[] GetLastKeyboardStates()
        {
            return lastKeyboardStates;
        }

        public GamePadState[] GetLastGamePadStates()
        {
            return lastGamePadStates;
        }

        /// <summary>
        /// Run exactly once per frame before any query. A "new press" means down in current and up
        /// in last, so a second call in the same frame makes last equal current and every new-press
        /// check returns false.
        /// </summary>
        public void Update()
        {
            for (int i = 0; i < MaxInputs; i++)
            {
                lastKeyboardStates[i] = currentKeyboardStates[i];
                lastGamePadStates[i] = currentGamePadStates[i];

                currentKeyboardStates[i] = Keyboard.GetState((PlayerIndex)(i));
                currentGamePadStates[i] = GamePad.GetState((PlayerIndex)(i));
            }
        }

        /// <summary>
        /// True if any of the four slots saw the key go down this frame.
        /// </summary>
        public bool IsNewKeyPress(Keys key)
        {
            for (int i = 0; i < MaxInputs; i++)
            {
                if (IsNewKeyPress(key, (PlayerIndex)(i)))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Helper for checking if a key was newly pressed during this update
        /// by the given player.
        /// </summary>
        public bool IsNewKeyPress(Keys key, PlayerIndex playerIndex)
        {
            return (currentKeyboardStates[(int)(playerIndex)].IsKeyDown(key) &&
                        lastKeyboardStates[(int)(playerIndex)].IsKeyUp(key));
        }

        /// <summary>
        /// True if any of the four gamepads saw the button go down this frame.
        /// </summary>
        public bool IsNewButtonPress(Buttons button)
        {
            for (int i = 0; i < MaxInputs; i++)
            {
                if (IsNewButtonPress(button, (PlayerIndex)(i)))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Helper for checking if a button was newly pressed during this update
        /// by the given player.
        /// </summary>
        public bool IsNewButtonPress(Buttons button, PlayerIndex playerIndex)
        {
            return (currentGamePadStates[(int)(playerIndex)].IsButtonDown(button) &&
                     lastGamePadStates[(int)(playerIndex)].IsButtonUp(button));
        }

        /// <summary>
        /// Helper for checking if a key was newly pressed during this update.
        /// The controllingPlayer parameter specifies which player to read
        /// input for. If this is null, it will accept input from any player.
        /// </summary>
        public bool IsNewKeyPress(Keys key, PlayerIndex? controllingPlayer,
                                    out PlayerIndex playerIndex)
        {
            if (controllingPlayer.HasValue)
            {
                // Read input from the specified player.
                playerIndex = controllingPlayer.Value;
                
                int i = (int)(playerIndex);

                return (currentKeyboardStates[i].IsKeyDown(key) &&
                        lastKeyboardStates[i].IsKeyUp(key));
            }
            else
            {
                // Accept input from any player.
                return (IsNewKeyPress(key, PlayerIndex.One, out playerIndex) ||
                        IsNewKeyPress(key, PlayerIndex.Two, out playerIndex) ||
                        IsNewKeyPress(key, PlayerIndex.Three, out playerIndex) ||
                        IsNewKeyPress(key, PlayerIndex.Four, out playerIndex));
            }
        }

        /// <summary>
        /// Helper for checking if a button was newly pressed during this update.
        /// The controllingPlayer parameter specifies which player to read
        /// input for. If this is null, it will accept input from any player.
        /// </summary>
        public bool IsNewButtonPress(Buttons button, PlayerIndex? controllingPlayer,
                                                     out PlayerIndex playerIndex)
        {
            if (controllingPlayer.HasValue)
            {
                // Read input from the specified player.
                playerIndex = controllingPlayer.Value;

                int i = (int)(playerIndex);

                return (currentGamePadStates[i].IsButtonDown(button) &&
                        lastGamePadStates[i].IsButtonUp(button));
            }
            else
            {
                // Accept input from any player.
                return (IsNewButtonPress(button, PlayerIndex.One, out playerIndex) ||
                        IsNewButtonPress(button, PlayerIndex.Two, out playerIndex) ||
                        IsNewButtonPress(button, PlayerIndex.Three, out playerIndex) ||
                        IsNewButtonPress(button, PlayerIndex.Four, out playerIndex));
            }
        }

        #region Getinput
        /// <summary>
        /// Builds a device-neutral move and aim for one player from that player's own gamepad, or
        /// from the keyboard and mouse for a keyboard player.
        /// </summary>
        public NeutralInput GetInput(Player player, Vector3 shipPosition)
        {
            NeutralInput input;
            input.MovementDirection = Vector2.Zero;
            input.FireDirection = Vector2.Zero;
            input.WantsToFire = false;

            // A keyboard-and-mouse player moves with the keys and aims with the mouse instead.
            if (player.IsUsingKeyboard)
            {
                GetKeyboardInput(ref input, shipPosition);
                return input;
            }

            PlayerIndex joystick = player.Controller;

            // InputMode.Normal moves with the left stick and aims with the right. Any other mode
            // swaps the sticks.
            if (player.Options == InputMode.Normal)
            {
                // Each axis has its own 0.1 dead zone, so stick drift is ignored and a mostly
                // sideways push keeps Y at exactly 0.
                if (Math.Abs(currentGamePadStates[(int)(joystick)].ThumbSticks.Left.X) > 0.1f)
                {
                    input.MovementDirection.X = currentGamePadStates[(int)(joystick)].ThumbSticks.Left.X;
                }
                if (Math.Abs(currentGamePadStates[(int)(joystick)].ThumbSticks.Left.Y) > 0.1f)
                {
                    input.MovementDirection.Y = currentGamePadStates[(int)(joystick)].ThumbSticks.Left.Y;
                }
            }
            else
            {
                if (Math.Abs(currentGamePadStates[(int)(joystick)].ThumbSticks.Right.X) > 0.1f)
                {
                    input.MovementDirection.X = currentGamePadStates[(int)(joystick)].ThumbSticks.Right.X;
                }
                if (Math.Abs(currentGamePadStates[(int)(joystick)].ThumbSticks.Right.Y) > 0.1f)
                {
                    input.MovementDirection.Y = currentGamePadStates[(int)(joystick)].ThumbSticks.Right.Y;
                }
            }

            // Boosting by 1.15 and then clamping to length 1 lets full speed be reached short of
            // the stick's edge. A stick at 0.87 gives 1.0, and (0.8, 0.8) becomes (0.92, 0.92),
            // length 1.30, which is normalized to (0.707, 0.707).
            input.MovementDirection = input.MovementDirection * 1.15f;

            if (input.MovementDirection.Length() > 1.0f)
            {
                input.MovementDirection.Normalize();
            }

            // The aim uses the raw stick with no per-axis dead zone and is not normalized. Its
            // length is only compared against the fire threshold.
            if (player.Options == InputMode.Normal)
            {
                input.FireDirection = currentGamePadStates[(int)(joystick)].ThumbSticks.Right;
            }
            else
            {
                input.FireDirection = currentGamePadStates[(int)(joystick)].ThumbSticks.Left;
            }

            // Below 0.2 the aim stick counts as resting, so a slight tilt does not fire.
            if (input.FireDirection.Length() > 0.2f)
            {
                input.WantsToFire = true;
            }

            return input;
        }

        /// <summary>
        /// Opposite keys cancel out. The sum is normalized so diagonals are no faster than straight
        /// moves.
        /// </summary>
        private void GetKeyboardInput(ref NeutralInput input, Vector3 shipPosition)
        {
            if (Keyboard.GetState().IsKeyDown(Keys.Up) || Keyboard.GetState().IsKeyDown(Keys.W))
            {
                input.MovementDirection.Y += 1.0f;
            }
            if (Keyboard.GetState().IsKeyDown(Keys.Down) || Keyboard.GetState().IsKeyDown(Keys.S))
            {
                input.MovementDirection.Y -= 1.0f;
            }
            if (Keyboard.GetState().IsKeyDown(Keys.Right) || Keyboard.GetState().IsKeyDown(Keys.D))
            {
                input.MovementDirection.X += 1.0f;
            }
            if (Keyboard.GetState().IsKeyDown(Keys.Left) || Keyboard.GetState().IsKeyDown(Keys.A))
            {
                input.MovementDirection.X -= 1.0f;
            }

            // A zero vector is skipped because normalizing it would produce NaN.
            if (input.MovementDirection.Length() > 0)
            {
                input.MovementDirection.Normalize();
            }

            if (Mouse.GetState().LeftButton == ButtonState.Pressed)
            {
                input.WantsToFire = true;
                // The cursor becomes a fraction of the back buffer centred on 0 (-0.5..0.5) and
                // scaled by 587. A cursor in the middle of the screen gives X = -shipPosition.X.
                input.FireDirection.X = ((float)Mouse.GetState().X / Game1.graphics.PreferredBackBufferWidth - 0.5f) * 587;
                input.FireDirection.X = input.FireDirection.X - shipPosition.X;
                // Screen Y grows downward, hence the negation before scaling by 330. The ship's Z
                // is combined here, not its Y.
                input.FireDirection.Y = -((float)Mouse.GetState().Y / Game1.graphics.PreferredBackBufferHeight - 0.5f) * 330;
                input.FireDirection.Y = input.FireDirection.Y + shipPosition.Z;
                input.FireDirection.Normalize();
            }
        }

        /// <summary>
        /// Checks for a "menu select" input action.
        /// The controllingPlayer parameter specifies which player to read
        /// input for. If this is null, it will accept input from any player.
        /// </summary>
        public bool IsMenuSelect(PlayerIndex? controllingPlayer,
                                    out PlayerIndex playerIndex)
        {
            // Each attempted check overwrites playerIndex. Because of short-circuiting, a true
            // result leaves it set by the check that matched.
            return IsNewKeyPress(Keys.Space, controllingPlayer, out playerIndex) ||
                   IsNewKeyPress(Keys.Enter, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.A, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.Start, controllingPlayer, out playerIndex);
        }


        /// <summary>
        /// Checks for a "menu cancel" input action.
        /// The controllingPlayer parameter specifies which player to read
        /// input for. If this is null, it will accept input from any player.
        /// </summary>
        public bool IsMenuCancel(PlayerIndex? controllingPlayer,
                                    out PlayerIndex playerIndex)
        {
            return IsNewKeyPress(Keys.Escape, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.B, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.Back, controllingPlayer, out playerIndex);
        }


        /// <summary>
        /// Checks for a "menu up" input action.
        /// The controllingPlayer parameter specifies which player to read input for.
        /// If this is null, it will accept input from any player.
        /// </summary>
        public bool IsMenuUp(PlayerIndex? controllingPlayer)
        {
            // Needed only to satisfy the out parameter; the player who pressed is not reported.
            PlayerIndex playerIndex;

            return IsNewKeyPress(Keys.Up, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.DPadUp, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.LeftThumbstickUp, controllingPlayer, out playerIndex);
        }


        /// <summary>
        /// Checks for a "menu down" input action.
        /// The controllingPlayer parameter specifies which player to read input for.
        /// If this is null, it will accept input from any player.
        /// </summary>
        public bool IsMenuDown(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;

            return IsNewKeyPress(Keys.Down, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.DPadDown, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.LeftThumbstickDown, controllingPlayer, out playerIndex);
        }


        /// <summary>
        /// Checks for a "menu left" input action.
        /// The controllingPlayer parameter specifies which player to read input for.
        /// If this is null, it will accept input from any player.
        /// </summary>
        public bool IsMenuLeft(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsNewKeyPress(Keys.Left, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.DPadLeft, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.LeftThumbstickLeft, controllingPlayer, out playerIndex);
        }


        /// <summary>
        /// Checks for a "menu right" input action.
        /// The controllingPlayer parameter specifies which player to read input for.
        /// If this is null, it will accept input from any player.
        /// </summary>
        public bool IsMenuRight(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsNewKeyPress(Keys.Right, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.DPadRight, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.LeftThumbstickRight, controllingPlayer, out playerIndex);
        }


        /// <summary>
        /// Checks for a "pause the game" input action.
        /// The controllingPlayer parameter specifies which player to read input for.
        /// If this is null, it will accept input from any player.
        /// </summary>
        public bool IsPauseGame(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;

            return IsNewKeyPress(Keys.Escape, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.Back, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.Start, controllingPlayer, out playerIndex);
        }
        #endregion
    }
}
