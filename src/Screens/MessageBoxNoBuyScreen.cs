using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Paint_Wars.Screens
{
    /// <summary>
    /// A popup message box screen that can only be dismissed with the
    /// cancel button.
    /// </summary>
    class MessageBoxNoBuyScreen : GameStateManagement.GameScreen
    {
        #region Fields

        string message;


        Texture2D pauseTexture;


        #endregion

        #region Events

        /// <summary>
        /// This is raised just before the screen exits, when a cancel press is accepted.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> Cancelled;

        #endregion

        #region Initialization


        /// <summary>
        /// Constructor automatically includes the standard "B button = back"
        /// usage text prompt.
        /// </summary>
        public MessageBoxNoBuyScreen(string message)
            : this(message, true)
        { }
        

        
        /// <summary>
        /// Constructor lets the caller specify whether to include the standard
        /// "B button = back" usage text prompt.
        /// </summary>
        public MessageBoxNoBuyScreen(string message, bool includeUsageText)
        {
            // The usage hint is added to the text, so both centering and the background box size
            // include it.
            if (includeUsageText)
            {
                this.message = message + "\n" +
                       "B button = back";
            }
            else
            {
                this.message = message;
            }

            // Being a popup keeps the screens beneath it drawn, and FadeBackBufferToBlack in Draw
            // dims them.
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
        /// Responds to user input, cancelling the message box.
        /// </summary>
        public override void HandleInput(GameStateManagement.InputState input)
        {
            PlayerIndex playerIndex;

            // We pass in our ControllingPlayer, which may either be null (to
            // accept input from any player) or a specific index. If we pass a null
            // controlling player, the InputState helper returns to us which player
            // actually provided the input. We pass that through to our Cancelled
            // event, so it can tell which player triggered it.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
			}
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                if (Cancelled != null)
                    Cancelled(this, new PlayerIndexEventArgs(playerIndex));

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

            // The background extends 32 px to each side and 16 px above and below the text.
            Rectangle backgroundRectangle = new Rectangle((int)textPosition.X - hPad,
                                                          (int)textPosition.Y - vPad,
                                                          (int)textSize.X + hPad * 2,
                                                          (int)textSize.Y + vPad * 2);

            // Fade the popup alpha during transitions.
            Color color = Color.White * (TransitionAlpha / 255f);

            spriteBatch.Begin();

            // Draw the background rectangle.
            spriteBatch.Draw(pauseTexture, backgroundRectangle, color);

            // Draw the message box text.
            spriteBatch.DrawString(font, message, textPosition, color);

            spriteBatch.End();
        }
        #endregion
    }
}
