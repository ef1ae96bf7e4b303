#region Using Statements
using System;
using Microsoft.Xna.Framework;
#endregion

namespace Paint_Wars.Screens
{
    /// <summary>
    /// Tells an event's handler which player raised it.
    /// </summary>
    class PlayerIndexEventArgs : EventArgs
    {
        PlayerIndex playerIndex;

        public PlayerIndexEventArgs(PlayerIndex playerIndex)
        {
            this.playerIndex = playerIndex;
        }

        public PlayerIndex PlayerIndex
        {
            get { return playerIndex; }
        }
    }
}
