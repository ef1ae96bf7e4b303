// Stand-in for the System Link sessions of XNA 4 (Microsoft.Xna.Framework.Net). There is no
// network here: a session lives on this machine alone and holds the gamers signed in on it, a
// search finds no session, and a session never ends by itself (only a test ends one).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
    public enum NetworkSessionType
    {
        SystemLink
    }

    public enum NetworkSessionEndReason
    {
        ClientSignedOut,
        HostEndedSession,
        RemovedByHost,
        Disconnected
    }

    public class GamerJoinedEventArgs : EventArgs
    {
        public GamerJoinedEventArgs(Gamer gamer)
        {
            Gamer = gamer;
        }

        public Gamer Gamer { get; private set; }
    }

    public class NetworkSessionEndedEventArgs : EventArgs
    {
        public NetworkSessionEndedEventArgs(NetworkSessionEndReason endReason)
        {
            EndReason = endReason;
        }

        public NetworkSessionEndReason EndReason { get; private set; }
    }

    /// <summary>
    /// What a search may ask of a session; this stand-in's searches find none.
    /// </summary>
    public class NetworkSessionProperties
    {
    }

    /// <summary>
    /// A session found by a search. Searches here find none, so none is ever made.
    /// </summary>
    public class AvailableNetworkSession
    {
        internal AvailableNetworkSession()
        {
        }
    }

    public class AvailableNetworkSessionCollection : ReadOnlyCollection<AvailableNetworkSession>, IDisposable
    {
        internal AvailableNetworkSessionCollection()
            : base(new List<AvailableNetworkSession>())
        {
        }

        public void Dispose()
        {
        }
    }

    public class NetworkSession : IDisposable
    {
        List<Gamer> allGamers = new List<Gamer>();

        public event EventHandler<GamerJoinedEventArgs> GamerJoined;
        public event EventHandler<NetworkSessionEndedEventArgs> SessionEnded;

        NetworkSession()
        {
        }

        public static NetworkSession Create(NetworkSessionType sessionType, int maxLocalGamers, int maxGamers)
        {
            return new NetworkSession();
        }

        public static AvailableNetworkSessionCollection Find(NetworkSessionType sessionType, int maxLocalGamers,
            NetworkSessionProperties searchProperties)
        {
            return new AvailableNetworkSessionCollection();
        }

        public static NetworkSession Join(AvailableNetworkSession availableSession)
        {
            return new NetworkSession();
        }

        public ReadOnlyCollection<Gamer> AllGamers
        {
            get { return allGamers.AsReadOnly(); }
        }

        /// <summary>
        /// Takes in the gamers signed in on this machine since the last call, raising GamerJoined
        /// once for each.
        /// </summary>
        public void Update()
        {
            foreach (SignedInGamer gamer in Gamer.SignedInGamers)
            {
                if (allGamers.Contains(gamer))
                    continue;

                allGamers.Add(gamer);
                if (GamerJoined != null)
                    GamerJoined(this, new GamerJoinedEventArgs(gamer));
            }
        }

        internal void End(NetworkSessionEndReason reason)
        {
            if (SessionEnded != null)
                SessionEnded(this, new NetworkSessionEndedEventArgs(reason));
        }

        public void Dispose()
        {
            allGamers.Clear();
        }
    }
}
