#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using GameStateManagement;
#endregion

namespace Paint_Wars.Screens
{
    /// <summary>
    /// Base class for screens that contain a menu of options. The user can
    /// move up and down to select an entry, or cancel to back out of the screen.
    /// </summary>
    abstract class MenuScreen : GameScreen
    {
        #region Fields
        
        /// <summary>
        /// Index into menuEntries. Up and down wrap it, so it stays in range only while there is at
        /// least one entry.
        /// </summary>
        int selectedEntry = 0;
        string menuTitle;

        List<MenuEntry> menuEntries = new List<MenuEntry>();
        
        //my vars
        Vector2 zeroPos = new Vector2(0, 0);
        /// <summary>
        /// Same place and half scale as the end of the StartScreen logo animation, so the logo
        /// appears to carry over.
        /// </summary>
        Vector2 logoPos = new Vector2(940, 200);
        /// <summary>
        /// Read when the screen is built, so Globals.logoTexture must be loaded before any menu
        /// screen is created.
        /// </summary>
        Vector2 logoOrigin = new Vector2(Globals.logoTexture.Width / 2, Globals.logoTexture.Height / 2);
        float logoScale = .5f;
        #endregion

        #region Properties


        /// <summary>
        /// Gets the list of menu entries, so derived classes can add
        /// or change the menu contents.
        /// </summary>
        protected IList<MenuEntry> MenuEntries
        {
            get { return menuEntries; }
        }


        #endregion

        #region Initialization


        /// <summary>
        /// Constructor.
        /// </summary>
        public MenuScreen(string menuTitle)
        {
            this.menuTitle = menuTitle;

            // Both transitions take half a second, which sets the slide and fade timing in Draw.
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }


        #endregion

        #region Handle Input


        /// <summary>
        /// Responds to user input, changing the selected entry and accepting
        /// or cancelling the menu.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // Move to the previous menu entry?
            if (input.IsMenuUp(ControllingPlayer))
            {
                selectedEntry--;

                // Going up from the first entry wraps to the last. With no entries this would give
                // -1.
                if (selectedEntry < 0)
                    selectedEntry = menuEntries.Count - 1;
            }

            // Move to the next menu entry?
            if (input.IsMenuDown(ControllingPlayer))
            {
                selectedEntry++;

                if (selectedEntry >= menuEntries.Count)
                    selectedEntry = 0;
            }

            PlayerIndex playerIndex;

            // Accept or cancel the menu? We pass in our ControllingPlayer, which may
            // either be null (to accept input from any player) or a specific index.
            // If we pass a null controlling player, the InputState helper returns to
            // us which player actually provided the input. We pass that through to
            // OnSelectEntry and OnCancel, so they can tell which player triggered them.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                // Select and cancel exclude each other. Left and right are checked on their own,
                // so a single frame can select and also step left or right.
                OnSelectEntry(selectedEntry, playerIndex);
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                OnCancel(playerIndex);
            }
            if (input.IsMenuLeft(ControllingPlayer, out playerIndex))
            {
                OnLeftEntry(selectedEntry, playerIndex);
            }
            else if (input.IsMenuRight(ControllingPlayer, out playerIndex))
            {
                OnRightEntry(selectedEntry, playerIndex);
            }

        }


        /// <summary>
        /// Handler for when the user has chosen a menu entry.
        /// </summary>
        protected virtual void OnSelectEntry(int entryIndex, PlayerIndex playerIndex)
        {
            // Indexes by the field, not entryIndex; HandleInput passes the same value, so they
            // agree.
            menuEntries[selectedEntry].OnSelectEntry(playerIndex);
        }


        /// <summary>
        /// Handler for when the user has chosen a menu entry.
        /// </summary>
        protected virtual void OnLeftEntry(int entryIndex, PlayerIndex playerIndex)
        {
            menuEntries[selectedEntry].OnLeftEntry(playerIndex);
        }


        /// <summary>
        /// Handler for when the user has chosen a menu entry.
        /// </summary>
        protected virtual void OnRightEntry(int entryIndex, PlayerIndex playerIndex)
        {
            menuEntries[selectedEntry].OnRightEntry(playerIndex);
        }


        /// <summary>
        /// Handler for when the user has cancelled the menu.
        /// </summary>
        protected virtual void OnCancel(PlayerIndex playerIndex)
        {
            // Cancelling leaves this screen and lets it transition off.
            ExitScreen();
        }
        
        /// <summary>
        /// Adapts the cancel handler to the event signature, so an entry such as Back can be wired
        /// straight to it.
        /// </summary>
        protected void OnCancel(object sender, PlayerIndexEventArgs e)
        {
            OnCancel(e.PlayerIndex);
        }
        
        /// <summary>
        /// Lets derived screens put the highlight back on the first entry.
        /// </summary>
        protected void ResetSelectedEntry()
        {
            selectedEntry = 0;
        }
        
        #endregion

        #region Update and Draw


        /// <summary>
        /// Updates the menu.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Update each nested MenuEntry object.
            for (int i = 0; i < menuEntries.Count; i++)
            {
                // Only the active screen highlights an entry, so a covered menu shows none.
                bool isSelected = IsActive && (i == selectedEntry);

                menuEntries[i].Update(this, isSelected, gameTime);
            }
        }


        /// <summary>
        /// Draws the menu.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            Vector2 position = new Vector2(100, 150);

            // easing the animationyy
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

            // Entries come in from the left (up to 256 px) and leave to the right (up to 512 px).
            if (ScreenState == ScreenState.TransitionOn)
            {
                position.X -= transitionOffset * 256;
            }
            else
            {
                position.X += transitionOffset * 512;
            }
            spriteBatch.Begin();
            // Background and logo are drawn first so the entries and title are drawn over them.
            spriteBatch.Draw(Globals.paperTexture, zeroPos, Color.White);
            spriteBatch.Draw(Globals.logoTexture, logoPos, null, Color.White, 0f, logoOrigin, logoScale, SpriteEffects.None, 0.5f);

            // Draw each menu entry in turn.
            for (int i = 0; i < menuEntries.Count; i++)
            {
                MenuEntry menuEntry = menuEntries[i];
                bool isSelected = IsActive && (i == selectedEntry);
                menuEntry.Draw(this, position, isSelected, gameTime);

                // Each entry advances the next one by its own height, so entries of different
                // sizes stack without overlap.
                position.Y += menuEntry.GetHeight(this);
            }

            // Make the menu slide into place during transitions, using a
            // power curve to make things look more interesting (this makes
            // the movement slow down as it nears the end).
            Vector2 titlePosition = new Vector2(426, 80);
            // A half-size origin centres the title on (426, 80) and keeps it centred at 1.25x
            // scale.
            Vector2 titleOrigin = font.MeasureString(menuTitle) / 2;
            Color titleColor = new Color(0, 0, 0, TransitionAlpha);
            float titleScale = 1.25f;

            // The title rises up to 100 px as it transitions, while TransitionAlpha fades it.
            titlePosition.Y -= transitionOffset * 100;

            // Draw the menu title
            spriteBatch.DrawString(font, menuTitle, titlePosition, titleColor, 0f, titleOrigin, titleScale, SpriteEffects.None, 0);

            spriteBatch.End();
        }


        #endregion
    }
}
