/*
 * Keeps one SystemLink network session for up to four gamers. Update creates a session whenever
 * none exists and then pumps it each frame. JoinSession replaces it with the first session found,
 * and the session-ended handler disposes and clears it so the next Update builds a new one. Every
 * new session gets the same two handlers hooked, and a joining gamer triggers a refresh of local
 * player names from signed-in profiles. Errors from creating or joining are written to the debug
 * log instead of being thrown.
 */
using System;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework;

namespace Paint_Wars
{
    public class NetworkManager
    {
        /// <summary>
        /// Used as both the total and the local gamer limit in Create, and as the local gamer limit
        /// in Find.
        /// </summary>
        const int maxGamers = 4;
        NetworkSession session;

        public NetworkManager()
        {
        }

        public void Update()
        {
            // If creation throws, session stays null, so creation is tried again on every later
            // Update.
            if (session == null)
            {
                CreateSession();
            }

            if (session != null)
                session.Update();
        }

        public void CreateSession()
        {
            Globals.debug.Write("Creating session...");

            try
            {
                session = NetworkSession.Create(NetworkSessionType.SystemLink, maxGamers, maxGamers);
                HookSessionEvents();
            }
            catch (System.Exception E)
            {
                Globals.debug.Write(E.Message);
            }
        }

        public void JoinSession()
        {
            Globals.debug.Write("Joining session...");

            try
            {
                // Search for sessions
                using (AvailableNetworkSessionCollection availableSessions =NetworkSession.Find(NetworkSessionType.SystemLink,maxGamers, null))
                {
                    if (availableSessions.Count == 0)
                    {
                        Globals.debug.Write ("No network sessions found.");
                        return;
                    }

                    // Join the first session we see, leaving the one we had.
                    if (session != null)
                        session.Dispose();
                    session = NetworkSession.Join(availableSessions[0]);
                    HookSessionEvents();
                }
            }
            catch (System.Exception E)
            {
                Globals.debug.Write(E.Message);
            }
        }

        private void HookSessionEvents()
        {
            session.GamerJoined += GamerJoinedEventHandler;
            session.SessionEnded += SessionEndedEventHandler;
        }

        private void GamerJoinedEventHandler(object sender, GamerJoinedEventArgs e)
        {
            // On any join, all local players are renamed by matching each controller to a
            // signed-in gamer; a player with no signed-in gamer keeps the current name.
            foreach (Player player in Globals.playerList)
            {
                PlayerIndex index = player.Controller;
                SignedInGamer gamer = FindGamer(index);
                if (gamer != null)
                    player.Name = gamer.Gamertag;
            }


        }

        void SessionEndedEventHandler(object sender, NetworkSessionEndedEventArgs e)
        {
            Globals.debug.Write(e.EndReason.ToString());

            // Clearing the field makes the next Update create a fresh session.
            session.Dispose();
            session = null;
        }


        public static SignedInGamer FindGamer(PlayerIndex index)
            {
                // Try to find this gamer in the SignedInGamers collection.
                foreach (SignedInGamer gamer in Gamer.SignedInGamers)
                {
                    if (gamer.PlayerIndex == index)
                    {
                        return gamer;
                    }
                }

                return null;
            }


        public Gamer getGamer(int i)
        {

            // An index past the end gives null: with 3 gamers, i = 3 makes 2 < 3 true.
            if (session.AllGamers.Count - 1 < i)
                return null;

            return session.AllGamers[i];


        }






    }
}
