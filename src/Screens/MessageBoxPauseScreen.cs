namespace Paint_Wars.Screens
{
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using GameStateManagement;

    /// <summary>
    /// Pause popup: holding A and B together accepts (exit game), a new Start or Back press
    /// cancels.
    /// </summary>
    class MessageBoxPauseScreen : GameScreen
    {
        #region Fields

        string message;

        Texture2D pauseTexture;

        #endregion

        #region Events

        public event EventHandler<PlayerIndexEventArgs> Accepted;
        public event EventHandler<PlayerIndexEventArgs> Cancelled;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor automatically includes the
        /// "Hold A and B to exit game" usage text prompt.
        /// </summary>
        public MessageBoxPauseScreen(string message)
            : this(message, true)
        { }


        /// <summary>
        /// Constructor lets the caller specify whether to include the
        /// "Hold A and B to exit game" usage text prompt.
        /// </summary>
        public MessageBoxPauseScreen(string message, bool includeUsageText)
        {
            if (includeUsageText)
            {
                this.message = message + "\n" + "Hold A and B to exit game";
            }
            else
            {
                this.message = message;
            }

            IsPopup = true;

            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }


        /// <summary>
        /// Loads graphics content for this screen. This uses the shared ContentManager
        /// provided by the Game class, so the content will remain loaded forever.
        /// Whenever a subsequent MessageBoxScreen tries to load this same content,
        /// it will just get back another reference to the already loaded data.
        /// </summary>
        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;
            pauseTexture = content.Load<Texture2D>("Textures\\pausetex");
        }

        #endregion

        #region Handle Input


        /// <summary>
        /// Responds to user input, accepting or cancelling the message box.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // ControllingPlayer must be set before input is handled; a null value throws here.
            int playerIndex = (int)ControllingPlayer.Value;
            if (input.GetCurrentGamePadStates()[playerIndex].IsButtonDown(Buttons.A)
                && input.GetCurrentGamePadStates()[playerIndex].IsButtonDown(Buttons.B))
            {
                if (Accepted != null)
                    Accepted(this, null);

                // Exit the message box
                ExitScreen();
            }
            else if (input.IsNewButtonPress(Buttons.Start) || input.IsNewButtonPress(Buttons.Back))
            {
                if (Cancelled != null)
                    Cancelled(this, null);

                // Exit the message box
                ExitScreen();
            }
        }


        #endregion

        #region Draw


        /// <summary>
        /// Draws the message box.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            // Darken down any other screens that were drawn beneath the popup.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            // Center the message text in the viewport.
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);

            Vector2 textSize = font.MeasureString(message);
            Vector2 textPosition = (viewportSize - textSize) / 2;
            
            // The background includes a border somewhat larger than the text itself.
            const int hPad = 32;
            const int vPad = 16;

            // Background rectangle extends 32 pixels left and right and 16 above and below the
            // text.
            Rectangle backgroundRectangle = new Rectangle((int)textPosition.X - hPad,
                                                          (int)textPosition.Y - vPad,
                                                          (int)textSize.X + hPad * 2,
                                                          (int)textSize.Y + vPad * 2);

            // Fade the popup alpha during transitions.
            Color color = Color.White * (TransitionAlpha / 255f);

            spriteBatch.Begin();
            spriteBatch.Draw(pauseTexture, backgroundRectangle, color);
            spriteBatch.DrawString(font, message, textPosition, color);
            spriteBatch.End();
        }


        #endregion
    }
}
