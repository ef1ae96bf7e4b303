/*
 * Holds one participant's identity and control settings. InitLocal binds a local player to a
 * controller, name and InputMode, while InitFromGamer attaches a Gamer whose Gamertag replaces the
 * stored name. Index is the zero-based slot that Score and GamePlayHost use. IsUsingKeyboard and
 * Options decide how InputState.GetInput reads this player.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace Paint_Wars
{
    public class Player
    {
        private int index;
        private PlayerIndex controller;
        private bool isUsingKeyboard;
        private InputMode options;
        private Gamer gamer;
        private string name;

        public int Index
        {
            get { return index; }
        }

        public PlayerIndex Controller
        {
            get { return controller; }
        }

        public bool IsUsingKeyboard
        {
            get { return isUsingKeyboard; }
            set { isUsingKeyboard = value; }
        }

        public InputMode Options
        {
            get { return options; }
            set { options = value; }
        }
        
        public Gamer GetGamer()
        {
            return gamer;
        }

        public String Name
        {
            get
            {
                // While a gamer is attached its Gamertag wins. The setter still stores a name, but
                // that name is returned only when gamer is null.
                if (gamer != null)
                {
                    return gamer.Gamertag;
                }
                else
                {
                    return name;
                }
            }
            set { name = value; }
        }

        /// <summary>
        /// Only the gamer is set here. Index, controller and options keep their current values,
        /// which for a new Player are the type defaults, such as 0 for index.
        /// </summary>
        public void InitFromGamer(Gamer gamer)
        {
            this.gamer = gamer;
        }

        public void InitLocal(PlayerIndex controller, string name, InputMode options)
        {
            // This maps PlayerIndex.One to 0, Two to 1, Three to 2 and Four to 3. One needs no
            // branch because index starts at 0.
            index = 0;
            if (controller == PlayerIndex.Two)
            {
                index = 1;
            }
            else if (controller == PlayerIndex.Three)
            {
                index = 2;
            }
            else if (controller == PlayerIndex.Four)
            {
                index = 3;
            }

            this.controller = controller;
            this.name = name;
            this.options = options;
        }
    }
}
