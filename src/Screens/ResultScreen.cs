/*
 * Draws the end-of-round table and waits for a select press to move on. The constructor asks
 * Globals.score to rank the players. Draw then reads each joined player's numbers from
 * Globals.score by that player's Index, while HandleInput advances the score to the next round and
 * exits. Both transitions take half a second, and the headers, rows and prompt all fade with
 * TransitionAlpha.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GameStateManagement;
#endregion

namespace Paint_Wars.Screens
{
    /// <summary>
    /// Shown after each round: every player's score, hits and kills this round, the overall total
    /// and the place. A select press from any player goes on to the next round.
    /// </summary>
    class ResultScreen : GameScreen
    {
        #region Fields

        /// <summary>
        /// The lobby's colours for pads One to Four.
        /// </summary>
        Color[] playerColor = new Color[4] { Color.Red, Color.Blue, Color.Green, Color.Black };

        string[] columns = new string[] { "Player", "Score", "Hits", "Kills", "Total", "Place" };
        /// <summary>
        /// Left x of each column. Draw indexes the headers and each row's cells by the same i, so
        /// columns, columnX and the cells array must keep the same length and order.
        /// </summary>
        int[] columnX = new int[] { 100, 450, 620, 770, 920, 1070 };

        #endregion

        #region Initialization

        /// <summary>
        /// Built after Score.Addup, so the places include this round.
        /// </summary>
        public ResultScreen()
        {
            Globals.score.CalculateRanking();

            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        #endregion

        #region Handle Input

        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;

            if (input.IsMenuSelect(null, out playerIndex))
            {
                // Input reaches only a screen that is on or coming on, so once ExitScreen starts
                // the half-second fade-off, a second press cannot call GoNextRound again.
                Globals.score.GoNextRound();
                ExitScreen();
            }
        }

        #endregion

        #region Draw

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;
            // Half a line up, so each y given below is the vertical middle of the text rather than
            // its top.
            Vector2 origin = new Vector2(0, font.LineSpacing / 2);
            Color textColor = new Color(0, 0, 0, TransitionAlpha);

            spriteBatch.Begin();
            spriteBatch.Draw(Globals.paperTexture, Vector2.Zero, Color.White);

            string title = "Round " + Globals.round + " of " + Globals.maxRounds;
            // Half the measured size centres the title on x 640, the middle of the 1280-wide back
            // buffer, and the 1.25 scale grows it about that centre.
            Vector2 titleOrigin = font.MeasureString(title) / 2;
            spriteBatch.DrawString(font, title, new Vector2(640, 80), textColor, 0f, titleOrigin, 1.25f, SpriteEffects.None, 0);

            Vector2 position = new Vector2(0, 200);
            for (int i = 0; i < columns.Length; i++)
            {
                position.X = columnX[i];
                spriteBatch.DrawString(font, columns[i], position, textColor, 0f, origin, 1f, SpriteEffects.None, 0);
            }

            // One row per joined player, in pad order as in the lobby.
            foreach (PlayerIndex index in new PlayerIndex[] { PlayerIndex.One, PlayerIndex.Two, PlayerIndex.Three, PlayerIndex.Four })
            {
                foreach (Player player in Globals.playerList)
                {
                    if (player.Controller != index)
                        continue;

                    // Each row sits a line plus 10 pixels below the last: with a LineSpacing of
                    // 40, the header is at 200 and the rows are at 250, 300 and so on.
                    position.Y += font.LineSpacing + 10;
                    // PlayerIndex.One is 0, so pad One gets Red, and the alpha follows the
                    // screen's fade.
                    Color color = new Color(playerColor[(int)index].R, playerColor[(int)index].G, playerColor[(int)index].B, TransitionAlpha);
                    int slot = player.Index;

                    // GetRanking counts from 0; places are shown from 1.
                    string[] cells = new string[] { player.Name, Globals.score.GetScore(slot).ToString(),
                        Globals.score.GetHits(slot).ToString(), Globals.score.GetKills(slot).Count.ToString(),
                        Globals.score.GetOverall(slot).ToString(), (Globals.score.GetRanking(slot) + 1).ToString() };

                    for (int i = 0; i < cells.Length; i++)
                    {
                        position.X = columnX[i];
                        spriteBatch.DrawString(font, cells[i], position, color, 0f, origin, 1f, SpriteEffects.None, 0);
                    }
                }
            }

            spriteBatch.DrawString(font, "A button = next round", new Vector2(100, 620), textColor, 0f, origin, 1f, SpriteEffects.None, 0);

            spriteBatch.End();
        }

        #endregion
    }
}
