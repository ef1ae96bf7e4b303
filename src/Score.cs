/*
 * Tracks each player's round points, hit count and kill victims, plus a running total, in fixed
 * arrays of four indexed by Player.Index. Hit, Bomb, Kill and AddScore add to the round, and Addup
 * folds the round into the totals. CalculateRanking orders the players by total, and GoNextRound
 * wipes the round data. Addup must therefore run before GoNextRound, or that round's points are
 * lost.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Paint_Wars
{
    class Score
    {
        private int[] overall;
        private int[] thisround;
        private int[] hits;
        private int[] ranking;
        private List<int>[] kills;

        public Score()
        {
            // Every slot starts at -1, and only slots belonging to an entry in Globals.playerList
            // are set to 0. Empty slots therefore stay below any real player's total.
            overall = new int[] { -1, -1, -1, -1 };
            thisround = new int[] { 0, 0, 0, 0 };
            hits = new int[] { 0, 0, 0, 0 };
            ranking = new int[] { 1, 2, 3, 4 };
            kills = new List<int>[] { new List<int>(), new List<int>(), new List<int>(), new List<int>() };

            foreach (Player player in Globals.playerList)
            {
                overall[player.Index] = 0;
            }
        }

        public void Hit(int index)
        {
            thisround[index] = thisround[index] + 10;
            hits[index]++;
        }

        public void Bomb(int index)
        {
            thisround[index] = thisround[index] + 15;
            hits[index]++;
        }

        public int Kill(int killer, int killee)
        {
            // A kill is worth 150 when the victim strictly leads on total, otherwise 100. For
            // example, with totals {80, 50, 20, -1}, killing player 0 earns 150, but a tie of 80
            // and 80 earns only 100.
            int points = IsLeader(killee) ? 150 : 100;
            thisround[killer] = thisround[killer] + points;
            kills[killer].Add(killee);
            return points;
        }

        public void AddScore(int arrayIndex, int amount)
        {
            thisround[arrayIndex] = thisround[arrayIndex] + amount;
        }

        public int GetOverall(int i)
        {
            return overall[i];
        }

        public int GetScore(int i)
        {
            return thisround[i];
        }

        public int GetHits(int i)
        {
            return hits[i];
        }

        public int GetRanking(int i)
        {
            return ranking[i];
        }

        public List<int> GetKills(int i)
        {
            return kills[i];
        }

        /// <summary>
        /// A player counts as leader only when every other slot's total is strictly lower, so a tie
        /// for first means nobody leads.
        /// </summary>
        public bool IsLeader(int arrayIndex)
        {
            bool isLeader = true;
            for (int i = 0; i < 4; i++)
            {
                if (i == arrayIndex) continue;

                if (overall[i] >= overall[arrayIndex])
                {
                    isLeader = false;
                }
            }
            return isLeader;
        }

        public void Addup()
        {
            for (int i = 0; i < 4; i++)
            {
                overall[i] = overall[i] + thisround[i];
            }
        }

        /// <summary>
        /// The place for each player is the count of totals strictly greater than theirs, and
        /// ranking then holds a zero-based place per player. For example, totals {10, 40, 20, -1}
        /// give ranking {2, 0, 1, 3}.
        /// </summary>
        public void CalculateRanking()
        {
            int[] toBePlaced;
            toBePlaced = new int[4];

            for (int index = 0; index < 4; index++ )
            {
                int place = 0;
                for (int i = 0; i < 4; i++)
                {
                    if (overall[index] < overall[i])
                    {
                        place++;
                    }    
                }
                
                while (toBePlaced[place] != 0)
                {
                    place++;
                }
                toBePlaced[place] = index;
            }

            for (int i = 0; i < 4; i++)
            {
                ranking[toBePlaced[i]] = i;
            }
        }

        /// <summary>
        /// Overall totals are kept. Each player's list from GetKills is the same object that is
        /// cleared here, so a caller still holding it sees it emptied.
        /// </summary>
        public void GoNextRound()
        {
            Globals.round++;
            for (int i = 0; i < 4; i++)
            {
                thisround[i] = 0;
                hits[i] = 0;
                kills[i].Clear();
            }
        }
        
    }
}
