using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

using GameStateManagement;

namespace Paint_Wars.Screens
{
    /// <summary>
    /// The main menu screen is the first thing displayed when the game starts up.
    /// </summary>
    class MainMenuScreen : MenuScreen
    {
        #region Fields

        
        /// <summary>
        /// Kept as a field so Draw can remove this entry once the game stops being a trial.
        /// </summary>
        MenuEntry buyMenuEntry;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor fills in the menu contents.
        /// </summary>
        public MainMenuScreen()
            : base("Main Menu")
        {
            // Create our menu entries.
            MenuEntry playGameMenuEntry = new MenuEntry("Play Game");
            MenuEntry optionsMenuEntry = new MenuEntry("Options / Help");
            MenuEntry creditsMenuEntry = new MenuEntry("Credits");
            MenuEntry exitMenuEntry = new MenuEntry("Exit");
            buyMenuEntry = new MenuEntry("Buy (All your 80 MSP are belong to us)");
            

            // Hook up menu event handlers.
            playGameMenuEntry.Selected += PlayGameMenuEntrySelected;
            optionsMenuEntry.Selected += OptionsMenuEntrySelected;
            creditsMenuEntry.Selected += CreditsMenuEntrySelected;
            // Exit goes through OnCancel, so choosing Exit and pressing back both ask for
            // confirmation.
            exitMenuEntry.Selected += OnCancel;
            buyMenuEntry.Selected += BuyMenuEntrySelected;
            
            

            // Add entries to the menu.
            MenuEntries.Add(playGameMenuEntry);
            MenuEntries.Add(optionsMenuEntry);
            MenuEntries.Add(creditsMenuEntry);
            MenuEntries.Add(exitMenuEntry);

            // The Buy entry is added last and only in trial mode.
            if (Guide.IsTrialMode == true)	// If we are in trial mode
                MenuEntries.Add(buyMenuEntry);
        }


        #endregion

        #region Handle Input

        /// <summary>
        /// Event handler for when the Play Game menu entry is selected.
        /// </summary>
        void PlayGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new LobbyScreen(), null);
        }

        /// <summary>
        /// Event handler for when the Options menu entry is selected.
        /// </summary>
        void OptionsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new OptionsMenuScreen(), null);
        }


        /// <summary>
        /// Event handler for when the Credits menu entry is selected.
        /// </summary>
        void CreditsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new CreditsScreen(), null);
        }


        /// <summary>
        /// Event handler for when the Buy menu entry is selected.
        /// </summary>
        void BuyMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            try
            {
                // A profile without purchase privileges makes this throw GamerPrivilegeException.
                // It is caught so a message box is shown instead.
                Guide.ShowMarketplace(e.PlayerIndex);
            }
            catch (GamerPrivilegeException)
            {
                String errorMessage = "Player doesn't have the privileges to buy " + 
                    "content. Please try with a different profile.";
                MessageBoxNoBuyScreen messageBox = new MessageBoxNoBuyScreen(errorMessage);                
                // The message box belongs to the player who chose Buy.
                ScreenManager.AddScreen(messageBox, e.PlayerIndex);
            }
        }

        /// <summary>
        /// When the user cancels the main menu, ask if they want to exit the sample.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            MessageBoxScreen confirmExitMessageBox = new MessageBoxScreen("Are you sure you want to exit?");

            confirmExitMessageBox.Accepted += ConfirmExitMessageBoxAccepted;

            // A null player index means the confirmation is not tied to one player.
            ScreenManager.AddScreen(confirmExitMessageBox, null);
        }

        /// <summary>
        /// Event handler for when the user selects ok on the "are you sure
        /// you want to exit" message box.
        /// </summary>
        void ConfirmExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.Game.Exit();
        }


        #endregion
        
        #region My Methods


        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            if (Guide.IsTrialMode == true)
            {
                SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
                SpriteFont font = ScreenManager.Font;

                // The origin sits at half the line spacing, so the text is centred vertically on
                // position's Y.
                Vector2 origin = new Vector2(0, font.LineSpacing / 2);
                Vector2 position = new Vector2(100, 600);

                

                // Slide in / out horizontally
                float transitionOffset = (float)Math.Pow(this.TransitionPosition, 2);

                // TransitionPosition is squared, so the slide eases. For example, 0.5 gives 0.25,
                // which shifts the text 64 px left while appearing and 128 px right otherwise.
                if (ScreenState == ScreenState.TransitionOn)
                    position.X -= transitionOffset * 256;
                else
                    position.X += transitionOffset * 512;

                

                // Draw text
                spriteBatch.Begin();

                spriteBatch.DrawString(font, "Buy the full version to play on all 5 stages with 3 extra " +
                    "weapons and to also make me happy.", position, Color.Crimson, 0,
                    origin, 1f, SpriteEffects.None, 0);
                    
                                                        
                spriteBatch.End();
            }
            else 
            {
                // Draw runs every frame, so the Contains check means the removal happens only
                // once, after a purchase.
                if (MenuEntries.Contains(buyMenuEntry))
                {
                    // The Buy entry is last and may be the selected one, so the selection is reset
                    // before it is removed.
                    ResetSelectedEntry();
                    MenuEntries.Remove(buyMenuEntry);
                }
            }
        }


        #endregion

    }


    
}
