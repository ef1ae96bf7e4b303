/*
 * Runs the rounds of a match as a screen. Update drives each round through Reset, a four-second
 * intro countdown and then play until at most one ship is still alive. A finished round adds up
 * the scores, pushes a result screen and sets toReset. The next unfrozen Update then starts
 * another round, or, once Globals.round exceeds Globals.maxRounds, swaps this screen for the main
 * menu. Ships, bullets, extras, walls and players live in Globals lists, which this screen updates
 * and draws. Any of the four pads can pause, and accepting the pause box quits to the main menu.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Paint_Wars;
#endregion

namespace Paint_Wars.Screens
{
    /// <summary>
    /// This screen implements the actual game logic.
    /// </summary>
    /// 
    public class GameplayScreen : GameStateManagement.GameScreen
    {
        #region Fields

        GamePlayHost gameHost;
        GameplayState state;

        /*VARIABLES*/


        //Graphics
        Texture2D cursorTex;
        Vector2 cursorOrigin;

        SpriteFont arcade;

        Texture2D[] backgroundTex;
        Texture2D[] backgroundWallTex;

        Texture2D[] numbersTex;

        /// <summary>
        /// Indexes both backgroundTex and backgroundWallTex, so the arena and its wall overlay
        /// always match; it stays within 0 to 4.
        /// </summary>
        int backgroundIndex;
        /// <summary>
        /// Cycles 0 to 2, and Reset advances it before choosing a cue, so the first round plays the
        /// second cue rather than the first.
        /// </summary>
        int musicIndex;

        /// <summary>
        /// Zero means the end-of-round timer has not started; otherwise it holds the total game
        /// seconds when at most one ship was left.
        /// </summary>
        double timeOfLastDead;

        /// <summary>
        /// Seconds since the last Reset, read by the intro, the appearing animations and the
        /// countdown digits.
        /// </summary>
        double timeInRound;

        Cue music;

        /// <summary>
        /// Starts true so the first unfrozen Update sets up the first round.
        /// </summary>
        bool toReset;

        #endregion

        #region Initialization


        /// <summary>
        /// Constructor.
        /// </summary>
        public GameplayScreen()
        {
            gameHost = new GamePlayHost();
            backgroundTex = new Texture2D[5];
            backgroundWallTex = new Texture2D[5];

            numbersTex = new Texture2D[3];

            backgroundIndex = 0;
            // In trial mode Reset never advances the index, so every round uses arena 2.
            if (Guide.IsTrialMode)
            {
                backgroundIndex = 2;
            }
            musicIndex = 0;

            timeOfLastDead = 0;

            toReset = true;
        }


        /// <summary>
        /// Sets the presence mode and starts with the intro.
        /// </summary>
        public override void Initialize()
        {
            PresenceMode = (GamerPresenceMode)26;

            state = GameplayState.Intro;

            base.Initialize();
        }

        public override void LoadContent()
        {
            cursorTex = ScreenManager.Game.Content.Load<Texture2D>("Textures\\Cursor");
            cursorOrigin = new Vector2(cursorTex.Width / 2, cursorTex.Height / 2);

            arcade = ScreenManager.Game.Content.Load<SpriteFont>("Arcade");
            backgroundTex[0] = ScreenManager.Game.Content.Load<Texture2D>("Textures\\hintergrund1");
            backgroundTex[1] = ScreenManager.Game.Content.Load<Texture2D>("Textures\\hintergrund2");
            backgroundTex[2] = ScreenManager.Game.Content.Load<Texture2D>("Textures\\hintergrund3");
            backgroundTex[3] = ScreenManager.Game.Content.Load<Texture2D>("Textures\\hintergrund4");
            backgroundTex[4] = ScreenManager.Game.Content.Load<Texture2D>("Textures\\hintergrund5");

            backgroundWallTex[0] = ScreenManager.Game.Content.Load<Texture2D>("Textures\\hintergrund1_walls");
            backgroundWallTex[1] = ScreenManager.Game.Content.Load<Texture2D>("Textures\\hintergrund2_walls");
            backgroundWallTex[2] = ScreenManager.Game.Content.Load<Texture2D>("Textures\\hintergrund3_walls");
            backgroundWallTex[3] = ScreenManager.Game.Content.Load<Texture2D>("Textures\\hintergrund4_walls");
            backgroundWallTex[4] = ScreenManager.Game.Content.Load<Texture2D>("Textures\\hintergrund5_walls");

            numbersTex[0] = ScreenManager.Game.Content.Load<Texture2D>("Textures\\number_1");
            numbersTex[1] = ScreenManager.Game.Content.Load<Texture2D>("Textures\\number_2");
            numbersTex[2] = ScreenManager.Game.Content.Load<Texture2D>("Textures\\number_3");

            base.LoadContent();
        }


        #endregion

        #region Update and Draw


        /// <summary>
        /// Updates the state of the game. Nothing is updated while another
        /// screen has the focus or covers this one.
        /// </summary>
        /// 
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // While a result screen or pause box has focus or covers this one, nothing advances,
            // including timeInRound.
            bool isFrozen = coveredByOtherScreen || otherScreenHasFocus;
            if (!isFrozen)
            {
                CheckPause();
                if (toReset)
                {
                    // Past the last round the match ends instead of resetting.
                    if (Globals.round > Globals.maxRounds)
                    {
                        ScreenManager.RemoveScreen(this);
                        ScreenManager.AddScreen(new MainMenuScreen(), null);
                    }
                    else
                    {
                        Reset(gameTime);
                    }
                }

                // Added after any Reset, so a new round starts from this frame's elapsed time.
                timeInRound += gameTime.ElapsedGameTime.TotalSeconds;

                if (state == GameplayState.Intro)
                {
                    // The switch to Playing takes effect next frame; UpdateIntro still runs on
                    // this one.
                    if (timeInRound > 4)
                        state = GameplayState.Playing;

                    UpdateIntro(gameTime);
                }
                else
                {
                    bool isRoundRunning = UpdatePlay(gameTime);
                    // A round that has ended adds up the score once and then waits on toReset; the
                    // reset happens on the next Update that is not frozen.
                    if (!isRoundRunning && Globals.round <= Globals.maxRounds)
                    {
                        Globals.score.Addup();

                        ScreenManager.AddScreen(new ResultScreen(), null);

                        toReset = true;

                    }
                }
            }
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        private void UpdateIntro(GameTime gameTime)
        {
            for (int i = 0; i < Globals.shipList.Count; i++)
                Globals.shipList[i].UpdateAppearing(timeInRound);

            for (int i = 0; i < Globals.wallList.Count; i++)
                Globals.wallList[i].Update(timeInRound);

        }

        /// <returns>false if a round has ended</returns>
        private bool UpdatePlay(GameTime gameTime)
        {
            /*PLAYER INPUT*/

            //call Update for every ship
            foreach (Ship ship in Globals.shipList)
            {
                ship.Update(gameTime);
            }

            //call Update for every bullet
            for (int i = 0; i < Globals.bulletList.Count; i++)
            {
                // Only a bullet marked after its own Update is removed in the same frame.
                Globals.bulletList[i].Update(gameTime);

                //if the bullet isn' useful anymore, say goodbye
                if (Globals.bulletList[i].MarkedForDeath)
                {
                    Globals.bulletList.RemoveAt(i);
                    // Stepping back after RemoveAt keeps the element that moved into slot i from
                    // being skipped.
                    i--;
                }
            }

            //call Update for every extra
            for (int i = 0; i < Globals.extraList.Count; i++)
            {
                Globals.extraList[i].Update(gameTime);

                //if the extra isn' useful anymore, say goodbye
                if (Globals.extraList[i].ToBeRemoved)
                {
                    Globals.extraList.RemoveAt(i);
                    // Same step back as for bullets.
                    i--;
                }
            }

            /*WINNING CHECK*/

            //count the heads
            int livingPlayers = 0;

            //initialize the winner as the first ship
            Ship winner = Globals.shipList[0];

            //if a player is alive, store that alive player as winner and increase the counter
            foreach (Ship ship in Globals.shipList)
            {
                if (!ship.IsDead())
                {
                    winner = ship;
                    livingPlayers++;
                }
            }

            /*END ROUND*/


            //when (almost) everybody is dead and the timer isn't running yet
            if (livingPlayers <= 1 && timeOfLastDead == 0)
            {
                // When the last ones die together, nobody survives.
                if (livingPlayers == 1)
                {
                    Globals.score.AddScore(winner.PlayerNo, 25);
                    winner.setScoreDisplay(gameTime, "Survive +25");
                }

                //start the timer
                timeOfLastDead = gameTime.TotalGameTime.TotalSeconds;
                
                // The round keeps running during the grace period so the last hits and effects
                // still play out.
                return true;
            }


            //if the timer is running
            if (timeOfLastDead != 0)
            {
                //and the time has elapsed
                if (gameTime.TotalGameTime.TotalSeconds > timeOfLastDead + 3)
                {
                    
                    music.Stop(AudioStopOptions.AsAuthored);
                    return false;
                }

            }
            return true;
        }



        
        /// <summary>
        /// Prepares the next round: resets the host, clears the end-of-round timer and round clock,
        /// returns to the intro, then moves to the next arena and music cue and starts that cue.
        /// </summary>
        void Reset(GameTime gameTime)
        {
            gameHost.Reset();
            toReset = false;

            timeOfLastDead = 0;
            timeInRound = 0;
            state = GameplayState.Intro;

            if (!Guide.IsTrialMode)
                backgroundIndex++;

            // The index wraps after the fifth arena: 4 becomes 5, then 0.
            if (backgroundIndex > 4)
                backgroundIndex = 0;

            musicIndex++;
            if (musicIndex > 2)
                musicIndex = 0;

            switch (musicIndex)
            {
                case 0:
                    music = Globals.soundBank.GetCue("Easier");
                    // Maps the 0 to 10 music setting onto the cue variable: 0 gives -45 and 10
                    // gives -45 + 51 = 6.
                    music.SetVariable("Volume", -45 + Globals.musicVolume * 5.1f);
                    music.Play();
                    break;

                case 1:
                    music = Globals.soundBank.GetCue("Melodic");
                    music.SetVariable("Volume", -45 + Globals.musicVolume * 5.1f);
                    music.Play();
                    break;

                case 2:
                    music = Globals.soundBank.GetCue("Multitest");
                    music.SetVariable("Volume", -45 + Globals.musicVolume * 5.1f);
                    music.Play();
                    break;
            }
        }

        /// <summary>
        /// Draws the gameplay screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
        
            base.Draw(gameTime);


            //BackGround
            ScreenManager.SpriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.NonPremultiplied);
            ScreenManager.SpriteBatch.Draw(backgroundTex[backgroundIndex],
                new Vector2(0, 0),
                null,
                Color.White,
                0,
                new Vector2(0, 0),
                1,
                SpriteEffects.None,
                1.0f);

            foreach (Bullet bullet in Globals.bulletList)
            {
                bullet.NewDraw(ScreenManager.SpriteBatch);
            }

            foreach (Extra extra in Globals.extraList)
            {
                extra.NewDraw(ScreenManager.SpriteBatch);
            }

            //Walls
            ScreenManager.SpriteBatch.Draw(backgroundWallTex[backgroundIndex],
                new Vector2(0, 0),
                null,
                Color.White,
                0,
                new Vector2(0, 0),
                1,
                SpriteEffects.None,
                0.7f);

            foreach (Ship ship in Globals.shipList)
            {
                ship.NewDraw(ScreenManager.SpriteBatch);
            }

            ScreenManager.SpriteBatch.End();

            //MousePointer
            DrawCursor();

            if (state == GameplayState.Intro)
            {
                DrawCountdown();
            }

        }

        private void DrawCursor()
        {
            // The mouse cursor is drawn only if at least one player uses the keyboard.
            bool keyboardIsInUse = false;
            foreach (Player player in Globals.playerList)
            {
                if (player.IsUsingKeyboard)
                {
                    keyboardIsInUse = true;
                }
            }
            
            if (!keyboardIsInUse)
                return;


            ScreenManager.SpriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend);
            MouseState rawMouseState = Mouse.GetState();
            Vector2 curPos = new Vector2(rawMouseState.X, rawMouseState.Y);


            ScreenManager.SpriteBatch.Draw(cursorTex,
                         curPos,
                         null,
                         Color.Black,
                         0,
                         cursorOrigin,
                         1,
                         SpriteEffects.None,
                         0.1f);


            ScreenManager.SpriteBatch.End();
        }

        private void DrawCountdown()
        {
            ScreenManager.SpriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend);

            Vector2 pos = new Vector2(640, 360);

            // The digit shrinks from full size to 0.7 across each second: at 2.5 s, 1 - 0.5 * 0.3
            // gives 0.85.
            float scale = (float)(1 - (timeInRound % 1) * 0.3);

            // number_3 shows from 1 to 2 s, number_2 from 2 to 3 s, and number_1 from 3 s until
            // the intro ends at 4 s; nothing shows during the first second.
            if (timeInRound > 3)
            {
                Vector2 origin = new Vector2(numbersTex[0].Width / 2, numbersTex[0].Height / 2);

                ScreenManager.SpriteBatch.Draw(numbersTex[0],
                         pos,
                         null,
                         Color.Black,
                         0,
                         origin,
                         scale,
                         SpriteEffects.None,
                         0.1f);
            }
            else if (timeInRound > 2)
            {

                Vector2 origin = new Vector2(numbersTex[1].Width / 2, numbersTex[1].Height / 2);

                ScreenManager.SpriteBatch.Draw(numbersTex[1],
                         pos,
                         null,
                         Color.Black,
                         0,
                         origin,
                         scale,
                         SpriteEffects.None,
                         0.1f);
            }
            else if (timeInRound > 1)
            {

                Vector2 origin = new Vector2(numbersTex[2].Width / 2, numbersTex[2].Height / 2);

                ScreenManager.SpriteBatch.Draw(numbersTex[2],
                         pos,
                         null,
                         Color.Black,
                         0,
                         origin,
                         scale,
                         SpriteEffects.None,
                         0.1f);
            }

            ScreenManager.SpriteBatch.End();
        }


        void CheckPause()
        {
            // Pads are checked from one to four and the first pause found wins, so at most one
            // pause box opens per frame.
            if (Game1.inputState.IsPauseGame(PlayerIndex.One))
            {
                OnPause(PlayerIndex.One);
                return;
            }
            if (Game1.inputState.IsPauseGame(PlayerIndex.Two))
            {
                OnPause(PlayerIndex.Two);
                return;
            }
            if (Game1.inputState.IsPauseGame(PlayerIndex.Three))
            {
                OnPause(PlayerIndex.Three);
                return;
            }
            if (Game1.inputState.IsPauseGame(PlayerIndex.Four))
            {
                OnPause(PlayerIndex.Four);
                return;
            }
        }

        void OnPause(PlayerIndex playerIndex)
        {
            string name = "";

            foreach (Player player in Globals.playerList)
            {
                // If several players share the controller, the last one's name is used; if none
                // match, the message is just "Pause".
                if (player.Controller == playerIndex)
                    name = " " + player.Name;
            }

            string message = "Pause" + name;

            MessageBoxPauseScreen confirmExitMessageBox = new MessageBoxPauseScreen(message);
            confirmExitMessageBox.Accepted += ConfirmExitMessageBoxAccepted;

            ScreenManager.AddScreen(confirmExitMessageBox, playerIndex);
        }

        void ConfirmExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // The round music is stopped before leaving, since Reset would otherwise start a new
            // cue while it still plays.
            music.Stop(AudioStopOptions.AsAuthored);
            ScreenManager.RemoveScreen(this);
            ScreenManager.AddScreen(new MainMenuScreen(), null);
        }


        #endregion
    }
}
