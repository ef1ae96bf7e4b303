// Stand-in for the Xbox LIVE services of XNA 4 (Microsoft.Xna.Framework.GamerServices): sign-in,
// gamer presence and the marketplace. Nothing here reaches a service. No gamer is signed in on
// this machine, and the marketplace was never paid, so the game stays in trial mode; only the
// tests change either, through internal calls.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// What a gamer's presence says that gamer is doing. The game casts its own numbers to it.
    /// </summary>
    public enum GamerPresenceMode
    {
        None = 0
    }

    public class GamerPresence
    {
        public GamerPresenceMode PresenceMode { get; set; }
    }

    public class Gamer
    {
        static List<SignedInGamer> signedInGamers = new List<SignedInGamer>();

        public Gamer(string gamertag)
        {
            Gamertag = gamertag;
        }

        public string Gamertag { get; private set; }

        /// <summary>
        /// The gamers signed in on this machine: none, unless a test signs one in.
        /// </summary>
        public static ReadOnlyCollection<SignedInGamer> SignedInGamers
        {
            get { return signedInGamers.AsReadOnly(); }
        }

        internal static SignedInGamer SignIn(string gamertag, PlayerIndex playerIndex)
        {
            SignedInGamer gamer = new SignedInGamer(gamertag, playerIndex);
            signedInGamers.Add(gamer);
            return gamer;
        }

        internal static void SignOutAll()
        {
            signedInGamers.Clear();
        }
    }

    public class SignedInGamer : Gamer
    {
        internal SignedInGamer(string gamertag, PlayerIndex playerIndex)
            : base(gamertag)
        {
            PlayerIndex = playerIndex;
            Presence = new GamerPresence();
        }

        public PlayerIndex PlayerIndex { get; private set; }

        public GamerPresence Presence { get; private set; }
    }

    /// <summary>
    /// Thrown when the gamer at a pad may not do what was asked, such as buying.
    /// </summary>
    public class GamerPrivilegeException : Exception
    {
        public GamerPrivilegeException(string message)
            : base(message)
        {
        }
    }

    public static class Guide
    {
        static bool isTrialMode = true;

        /// <summary>
        /// True: nothing was ever bought. Only a test may set it.
        /// </summary>
        public static bool IsTrialMode
        {
            get { return isTrialMode; }
            internal set { isTrialMode = value; }
        }

        /// <summary>
        /// Buying needs a signed-in profile at that pad. With one, no purchase is made here, so
        /// the game stays a trial.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
            foreach (SignedInGamer gamer in Gamer.SignedInGamers)
            {
                if (gamer.PlayerIndex == player)
                    return;
            }
            throw new GamerPrivilegeException("No gamer is signed in at " + player + ".");
        }
    }
}
