/*
 * Runs the pre-game lobby: pads join with X, the keyboard joins one player into a free pad slot, Y
 * toggles a joined player's stick layout, and a menu entry changes the round count. Joined players
 * go into the shared Globals.playerList, which the constructor empties. The Draw method shows one
 * row per pad slot with the matching player or a join prompt. Starting needs at least two players;
 * it then resets score and round, exits every screen and adds the gameplay screen.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GameStateManagement;

namespace Paint_Wars.Screens
{
    class LobbyScreen : MenuScreen  
    {
        /// <summary>
        /// Kept as a field so the left and right handlers can rewrite its label after changing
        /// Globals.maxRounds.
        /// </summary>
        MenuEntry numberOfRoundsEntry;
        //players settings
        //this sets up the number of rounds

        Rectangle buttonDestination = new Rectangle();

        public LobbyScreen()
            : base("Lobby")
        {
            // Each new lobby starts with no players, so players from an earlier game must join
            // again.
            Globals.playerList.Clear();

            // Create our menu entries.
            MenuEntry startGameMenuEntry = new MenuEntry("Start Game");
            numberOfRoundsEntry = new MenuEntry("Number of rounds : " + Globals.maxRounds.ToString());
            MenuEntry backMenuEntry = new MenuEntry("Back");

            startGameMenuEntry.Selected += startMenuEntrySelected;
            numberOfRoundsEntry.Right += numberOfRoundsEntryRight;
            numberOfRoundsEntry.Left += numberOfRoundsEntryLeft;
            // Selecting the rounds entry acts like pressing right, so repeated selects climb by 5
            // until the value stops at 100.
            numberOfRoundsEntry.Selected += numberOfRoundsEntryRight;
            backMenuEntry.Selected += OnCancel;

            

            // Add entries to the menu.
            MenuEntries.Add(startGameMenuEntry);
            MenuEntries.Add(numberOfRoundsEntry);
            MenuEntries.Add(backMenuEntry);

            // The button icon is 26 by 26; Draw places it at the row's Y minus 13, half its
            // height, to centre it on text drawn with a vertically centred origin.
            buttonDestination.Width = 26;
            buttonDestination.Height = 26;
        }

        #region MenuEntry events

        void startMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // enough players to play?
            if (Globals.playerList.Count > 1)
            {
                Globals.score = new Score();
                Globals.round = 1;

                // Exits every screen, this one included, before adding GameplayScreen with a null
                // controlling player.
                foreach (GameScreen screen in ScreenManager.GetScreens())
                    screen.ExitScreen();
                ScreenManager.AddScreen(new GameplayScreen(), null);
            }
        }

        void numberOfRoundsEntryRight(object sender, PlayerIndexEventArgs e)
        {
            //aller de 5 en 5, ok je pourrais factoriser ! 
            Globals.maxRounds += 5;
            // Caps the value: 100 plus 5 gives 105, which is set back to 100.
            if (Globals.maxRounds > 100)
            {
                Globals.maxRounds = 100;
            }
            numberOfRoundsEntry.Text = "Number of rounds : " + Globals.maxRounds.ToString();

        }

        void numberOfRoundsEntryLeft(object sender, PlayerIndexEventArgs e)
        {
            //aller de 5 en 5, ok je pourrais factoriser ! 
            
            Globals.maxRounds -= 5;
            // The floor resets to 5, not 0: from the default 15, left presses give 10, 5, then 0,
            // which becomes 5 again.
            if (Globals.maxRounds <= 0)
            {
                Globals.maxRounds = 5;

            }
            numberOfRoundsEntry.Text = "Number of rounds : " + Globals.maxRounds.ToString();

        }

        #endregion

        #region Draw

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            Color[] playerColor = new Color[4] { Color.Red, Color.Blue, Color.Green, Color.Black };
            double time = gameTime.TotalGameTime.TotalSeconds;
            Math.Sin(time * 6);

            // Each slot colour keeps its RGB but takes TransitionAlpha, so the player rows fade
            // with the screen transition.
            playerColor[0] = new Color(playerColor[0].R, playerColor[0].G, playerColor[0].B, TransitionAlpha);
            playerColor[1] = new Color(playerColor[1].R, playerColor[1].G, playerColor[1].B, TransitionAlpha);
            playerColor[2] = new Color(playerColor[2].R, playerColor[2].G, playerColor[2].B, TransitionAlpha);
            playerColor[3] = new Color(playerColor[3].R, playerColor[3].G, playerColor[3].B, TransitionAlpha);

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;
            // Half the line spacing as origin centres each text line vertically on position.Y.
            Vector2 origin = new Vector2(0, font.LineSpacing / 2);
            Vector2 position = new Vector2(100, 400);

            spriteBatch.Begin();

            spriteBatch.DrawString(font, "Players", position, Color.Black, 0f, origin, 1f, SpriteEffects.None, 0f);
            position.Y += 50;
            
            // Always draws four rows in slot order One to Four, each LineSpacing plus 10 pixels
            // below the last, starting 50 pixels under the "Players" header.
            foreach (PlayerIndex index in new PlayerIndex[] { PlayerIndex.One, PlayerIndex.Two, PlayerIndex.Three, PlayerIndex.Four })
            {
                Player findedPlayer = null;
                // Keeps the last player whose Controller matches; the join checks allow only one
                // player per slot.
                foreach (Player player in Globals.playerList)
                {
                    if (player.Controller == index)
                    {
                        findedPlayer = player;
                    }
                }

                if (findedPlayer != null)
                {
                    Color color = Color.Black;
                    switch (index)
                    {
                        case PlayerIndex.One: color = playerColor[0]; break;
                        case PlayerIndex.Two: color = playerColor[1]; break;
                        case PlayerIndex.Three: color = playerColor[2]; break;
                        case PlayerIndex.Four: color = playerColor[3]; break;
                        default: break;
                    }
                    
                    spriteBatch.DrawString(font, findedPlayer.Name, position, color, 0f, origin, 1f, SpriteEffects.None, 0f);
                    // A joined row has the name at x 100, the stick layout at x 400 and the Y
                    // button icon at x 700 to show which button toggles it.
                    position.X = 400;
                    String temp = "stick config: ";
                    // Any mode other than Normal is shown as INVERTED.
                    if (findedPlayer.Options==InputMode.Normal)
                        temp+="CLASSIC";
                    else
                        temp += "INVERTED";

                    spriteBatch.DrawString(font, temp, position, color, 0f, origin, 1f, SpriteEffects.None, 0f);
                    buttonDestination.X = 700;
                    buttonDestination.Y = (int)position.Y - 13;
                    spriteBatch.Draw(Globals.yButtonTex, buttonDestination, Color.White);

                }
                else
                {
                    // The spaces in the prompt leave room for the X button icon drawn at x 165.
                    spriteBatch.DrawString(font, "Press       to join", position, Color.Gray, 0f, origin, 1f, SpriteEffects.None, 0f);
                    buttonDestination.X = 165;
                    buttonDestination.Y = (int)position.Y - 13;
                    spriteBatch.Draw(Globals.xButtonTex, buttonDestination, Color.White);

                }
                // Resets X because a joined row moved it to 400.
                position.X = 100;
                position.Y += font.LineSpacing+10;
            }

            spriteBatch.End();
            
        }

        #endregion


        public override void HandleInput(GameStateManagement.InputState input)
        {
            // The base handles menu navigation and entry selection before the lobby's own join and
            // toggle checks.
            base.HandleInput(input);

            foreach (PlayerIndex index in new PlayerIndex[] { PlayerIndex.One, PlayerIndex.Two, PlayerIndex.Three, PlayerIndex.Four })
            {
                // Joining runs before the Y check in the same pass, so a pad pressing X and Y in
                // one frame joins and then switches at once to Southpaw.
                if (input.IsNewButtonPress(Buttons.X, index) && !PlayerAlreadyIn(index))
                {
                    JoinPlayer(index);
                }

                //W/E switch mode de stick
                if (input.IsNewButtonPress(Buttons.Y, index))
                {
                    foreach (Player player in Globals.playerList)
                    {
                        if (player.Controller == index)
                        {
                            if (player.Options == InputMode.Normal)
                            {
                                // Flips between Normal and Southpaw on every new Y press.
                                player.Options = InputMode.Southpaw;
                            }
                            else
                            {
                                player.Options = InputMode.Normal;
                            }
                        }
                    }
                }
            }

            // The keyboard's X joins one keyboard-and-mouse player, into the first slot that no
            // pad holds.
            PlayerIndex freeIndex;
            // The keyboard player takes the first slot whose pad is not connected and which no
            // player holds; if every slot has a connected pad or a player, the keypress is
            // ignored.
            if (input.IsNewKeyPress(Keys.X) && !KeyboardAlreadyIn() && FindDisconnectedPad(out freeIndex))
            {
                // JoinPlayer returns the new player, so the keyboard flag is set right after it is
                // added to the list.
                JoinPlayer(freeIndex).IsUsingKeyboard = true;
            }
        }

        /// <summary>
        /// Adds the player for a pad slot, named after the gamer signed in there if there is one.
        /// </summary>
        private Player JoinPlayer(PlayerIndex index)
        {
            Player player = new Player();
            //GamerServices
            Gamer gamer = null;
            // When FindGamer gives null, the name stays as "Player " plus the enum name, for
            // example "Player Two" for PlayerIndex.Two.
            gamer = NetworkManager.FindGamer(index);

            String name = "Player " + index;
            if (gamer != null)
            {
                name = gamer.Gamertag;
            }
            // Every player joins with the Normal stick layout.
            player.InitLocal(index, name, InputMode.Normal);
            Globals.playerList.Add(player);
            return player;
        }

        private bool PlayerAlreadyIn(PlayerIndex playerIndex)
        {
            foreach (Player player in Globals.playerList)
            {
                if (player.Controller == playerIndex)
                    return true;
            }

            return false;
        }

        private bool KeyboardAlreadyIn()
        {
            foreach (Player player in Globals.playerList)
            {
                if (player.IsUsingKeyboard)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Returns false when no slot is free; the out value is set on both paths, but callers
        /// should use it only when true is returned.
        /// </summary>
        private bool FindDisconnectedPad(out PlayerIndex playerIndex)
        {
            foreach (PlayerIndex index in new PlayerIndex[] { PlayerIndex.One, PlayerIndex.Two, PlayerIndex.Three, PlayerIndex.Four })
            {
                //si le pad n'est pas connecte et que pas deja dans la partie
                if (!GamePad.GetState(index).IsConnected && !PlayerAlreadyIn(index))
                {
                    playerIndex = index;
                    return true;
                }
            }
            playerIndex = PlayerIndex.Four;
            return false;
        }
    }
}
